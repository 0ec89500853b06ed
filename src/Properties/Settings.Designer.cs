namespace Peltaro.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase, System.IDisposable {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
            this.SettingChanging += this.SettingChangingEventHandler;
            this.SettingsSaving += this.SettingsSavingEventHandler;
        }
        
        
        protected override void OnSettingsLoaded(object sender, global::System.Configuration.SettingsLoadedEventArgs e)
        {
            foreach (global::System.Configuration.SettingsPropertyValue p in this.PropertyValues)
            {
                if (p.PropertyValue == null)
                {
                    p.PropertyValue = TypeHelper.CreateInstance(p.Property.PropertyType);
                    Log.Trace(p.Name, p.PropertyValue);
                }
            }
            base.OnSettingsLoaded(sender, e);
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
            Log.Trace(e.SettingClass, e.SettingKey, e.SettingName, e.NewValue, e);
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
            Log.Trace(e.Cancel);
        }

        public void Dispose()
        {
            Log.Trace();
        }


        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Peltaro.Windows.Forms.WindowBoundsAndState OptionsWindow {
            get {
                return ((global::Peltaro.Windows.Forms.WindowBoundsAndState)(this["OptionsWindow"]));
            }
            set {
                this["OptionsWindow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Peltaro.Windows.Forms.WindowBoundsAndState InspectorWindow {
            get {
                return ((global::Peltaro.Windows.Forms.WindowBoundsAndState)(this["InspectorWindow"]));
            }
            set {
                this["InspectorWindow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Peltaro.Windows.Forms.TabStops LogListTabs {
            get {
                return ((global::Peltaro.Windows.Forms.TabStops)(this["LogListTabs"]));
            }
            set {
                this["LogListTabs"] = value;
            }
        }
    }
}
