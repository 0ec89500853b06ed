/*
 * Base class that raises PropertyChanged only when a stored value really changes.
 * CheckPropertyChanged compares the field with the new value, assigns it and raises the event
 * under the given property name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Peltaro {
	public class NotifyPropertyChanged : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;

		protected bool CheckPropertyChanged<T>(
			MethodBase methodBase, ref T memberValue, T value) {
			// Substring(4) removes the "set_" prefix of a property setter's name, so "set_Count"
			// becomes "Count".
			string propertyName = methodBase.Name.Substring(4);
			return CheckPropertyChanged<T>(propertyName, ref memberValue, value);
		}
		protected bool CheckPropertyChanged<T>(
			string propertyName, ref T memberValue, T value) {

			// Both null counts as no change. Null to a value is a change, and otherwise Equals
			// decides, so a value changing to null is a change whenever Equals(null) is false.
			if (memberValue == null && value == null)
				return false;

			if (memberValue == null && value != null
			|| !memberValue.Equals(value)) {

				memberValue = value;
				OnPropertyChanged(propertyName);
				return true;
			}
			return false;
		}
		protected void OnPropertyChanged() {
			// Uses the type name instead of a property name.
			OnPropertyChanged(GetType().Name);
		}
		public void OnPropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this,
					new PropertyChangedEventArgs(propertyName));
		}
	}
}
