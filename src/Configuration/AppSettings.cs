/*
 * Keeps application settings as XML files in one folder, tracked by an index that is itself stored
 * as "System.xml". Objects are loaded by file name, which is either "Settings" or a lowercased
 * guid, and are cached in the index so later loads return the same instance. Save and Discard only
 * change the index; files are written only by Dispose.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Peltaro.Configuration {
	public class SettingObject {
		public string QualifiedName;
		public string FileName;

		[XmlIgnore]
		public object Obj;
		[XmlIgnore]
		public bool Discarded;
	}
	public class SettingObjects : List<SettingObject> {
		/// <summary>
		/// A null object is ignored. When the file name is already present, an entry with no object
		/// is filled in, and an entry that already has an object keeps it, so Save(a, g) followed
		/// by Save(b, g) keeps a.
		/// </summary>
		internal void Add(string filename, object obj) {
			Log.Trace(filename, obj);
			if (obj == null) return;

			foreach (SettingObject s in this) {
				if (s.FileName == filename) {
					if (s.Obj == null) {
						Log.Trace("assigned", filename, obj);
						s.Obj = obj;
						return;
					}
					Log.Trace("already exists");
					return;
				}
			}

			SettingObject so = new SettingObject();
			// The assembly-qualified name lets FindType rebuild the type through Type.GetType for
			// the untyped TryLoad.
			so.QualifiedName = obj.GetType().AssemblyQualifiedName;
			so.FileName = filename;
			so.Obj = obj;
			Add(so);
		}
		internal object FindObject(string filename) {
			foreach (SettingObject s in this)
				if (s.FileName == filename)
					return s.Obj;

			return null;
		}
		internal Type FindType(string filename) {
			foreach (SettingObject s in this)
				if (s.FileName == filename)
					return Type.GetType(s.QualifiedName);

			return null;
		}
		internal void CleanUp() {
			// Removals are queued because removing from a List while enumerating it throws
			// InvalidOperationException.
			Queue<SettingObject> removes = new Queue<SettingObject>();
			// An entry of the index that was not loaded in this session has no object either; it stays.
			foreach (SettingObject s in this)
				if (s.Obj == null && s.Discarded)
					removes.Enqueue(s);
			while (removes.Count > 0) {
				SettingObject s = removes.Dequeue();
				Log.Trace(s.QualifiedName);
				Remove(s);
			}
		}


		// This method does nothing with the specified instance. But will avoid the save. There for,
		// to save SettingObjects only during the Dispose method is a better strategy.
		internal void Discard(object obj) {
			// Matching is by reference, so an equal but distinct instance is not discarded, while
			// every entry holding this instance is cleared.
			foreach (SettingObject s in this)
				if (object.ReferenceEquals(s.Obj, obj)) {
						s.Obj = null;
						s.Discarded = true;
				}
		}
	}
	public class AppSettings : IDisposable {
		private string _folder;
		private SettingObjects _system;

		public AppSettings() {
			Initialize();
		}
		/// <summary>
		/// The globals are set before Initialize reads Globals.SettingsFolder.
		/// </summary>
		public AppSettings(string CompanyName, string ProductName, string SettingsVersion) {
			Globals.CompanyName = CompanyName;
			Globals.ProductName = ProductName;
			Globals.SettingsVersion = SettingsVersion;
			Initialize();
		}
		private void Initialize() {
			_folder = Globals.SettingsFolder;
			// createIfNull is true, so a missing or unreadable index falls back to a new instance.
			_system = LoadObject(typeof(SettingObjects), "System", true) 
				as SettingObjects;
		}
		public T Load<T>() where T : class {
			return Load<T>("Settings", true);
		}
		public T Load<T>(Guid guid) where T : class {
			return Load<T>(GetFileName(guid), true);
		}
		public T TryLoad<T>(Guid guid) where T : class {
			// Passes false, so a missing file yields null instead of a new instance.
			return Load<T>(GetFileName(guid), false);
		}
		public object TryLoad(Guid guid) {
			string filename = GetFileName(guid);
			// The type comes only from the index, so a guid never registered gives a null type and
			// the call returns null.
			return Load(_system.FindType(filename), filename, false);
		}
		public void Save(object that, Guid guid) {
			// Nothing is written here; the file is saved at Dispose.
			_system.Add(GetFileName(guid), that);
		}
		public void Discard(object obj) {
			_system.Discard(obj);
		}
		/// <summary>
		/// Every object registered so far is written here and only here, so changes made before
		/// Dispose are kept and ones made after are lost. Entries with a null object are skipped by
		/// Save, and discarded ones are then removed.
		/// </summary>
		public void Dispose() {
			foreach (SettingObject so in _system) {
				if (so.Obj == null && so.Discarded)
					Log.Trace("deleted", so.QualifiedName);
				// Entries with a null object are skipped by Save's null check.
				Save(so.FileName, so.Obj);
			}
			// CleanUp runs before the index is saved, so discarded entries are not persisted.
			_system.CleanUp();
			Save("System", _system);
		}

		private T Load<T>(string filename, bool createIfNull) where T : class {
			return Load(typeof(T), filename, createIfNull) as T;
		}
		private object Load(Type type, string filename, bool createIfNull) {
			if (type == null)
				return null;

			// The cache is checked first, so repeated loads of one file return the same object. A
			// null result from a missing file is not registered, because Add ignores null.
			object obj = _system.FindObject(filename);
			if (obj != null)
				return obj;

			obj = LoadObject(type, filename, createIfNull);
			_system.Add(filename, obj);
			return obj;
		}
		private object LoadObject(Type type, string filename, bool createIfNull) {
			// The folder is concatenated directly, so it must end with a path separator.
			string path = _folder + filename + ".xml";
			object obj = null;

			try {
				if (File.Exists(path))
					obj = XmlFileSerializer.Deserialize(type, path);
			}
			catch (Exception ex) {
				Log.Exception(ex, path);
			}

			if (createIfNull && obj == null) {
				obj = TypeHelper.CreateInstance(type.AssemblyQualifiedName);
				if (obj == null) {
					Log.Trace("can't create " + type.FullName);
					return null;
				}
			}

			return obj;
		}
		private void Save(string filename, object obj) {
			if (obj == null) return;

			string path = _folder + filename + ".xml";
			Log.Trace(filename, obj);
			try {
				XmlFileSerializer.Serialize(obj, obj.GetType(), path);
			}
			catch (Exception ex) {
				Log.Trace(ex, path);
			}
		}
		private string GetFileName(Guid guid) {
			return guid.ToString().ToLower();
		}
	}
}
