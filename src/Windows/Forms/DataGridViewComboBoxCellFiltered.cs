/*
 * A combo box cell whose drop-down list can come from the row's bound object. While the editing
 * control is being initialized, DataSource returns the value of the bound object's property named
 * DisplayMember plus "Filtered"; otherwise it returns the normal source. The displayed value is
 * read by reflection from the DisplayMember property of the cell value itself.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Peltaro.Windows.Forms {
	public class DataGridViewComboBoxCellFiltered : DataGridViewComboBoxCell {
		private bool _filling;

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
			// When the cell value has a property named by DisplayMember and that property is not
			// null, its value is returned as shown; otherwise base formatting applies.
			if (value != null && !string.IsNullOrEmpty(DisplayMember)) {
				System.Reflection.PropertyInfo displayProperty = value.GetType()
					.GetProperty(DisplayMember);

				if (displayProperty != null) {
					object formattedValue = displayProperty.GetValue(value, null);
					if (formattedValue != null) {
						return formattedValue;
					}
				}
			}

			return base.GetFormattedValue(value, rowIndex, ref cellStyle, 
				valueTypeConverter, formattedValueTypeConverter, context);
		}

		public override object DataSource {
			get {
				// _filling is true only inside InitializeEditingControl, so painting and other
				// reads get the normal source.
				if (_filling == true
				&& ColumnIndex > -1
				&& OwningRow != null
				&& OwningRow.Index > -1
				&& OwningRow.DataBoundItem != null
				&& !string.IsNullOrEmpty(DisplayMember)) {

					object thatObject = OwningRow.DataBoundItem;
					// With DisplayMember "City", the bound item is searched for a property
					// "CityFiltered".
					string filteredProperty = DisplayMember + "Filtered";

					System.Reflection.PropertyInfo filteredPi = thatObject.GetType()
						.GetProperty(filteredProperty);

					if (filteredPi != null) {
						object val = filteredPi.GetValue(thatObject, null);

						// A missing property or a null value falls back to the column's own
						// source.
						if (val != null)
							return val;
					}
				}

				return base.DataSource;
			}
			set {
				base.DataSource = value;
			}
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			// The flag spans the base call, which reads DataSource to fill the editing list.
			_filling = true;

			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			_filling = false;
		}
	}
}
