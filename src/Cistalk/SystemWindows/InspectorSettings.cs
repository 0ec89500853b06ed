/*
 * Defines an application settings class owned by an Inspector. The Providers and Context getters
 * trace before returning the base values, and Save just delegates. The class holds one user-scoped
 * Point, TestPoint, whose default text "100, 200" the settings system turns into Point(100, 200).
 */
using System.Configuration;
using System.Drawing;
using Peltaro;

namespace Peltaro.Cistalk.SystemWindows {
	public class InspectorSettings : ApplicationSettingsBase 
    {
        public InspectorSettings(Inspector inspector)
            : base(inspector)
        {
            
        }

        public override SettingsProviderCollection Providers 
        {
            get 
            {
                SettingsProviderCollection spc = base.Providers;
                foreach(SettingsProvider sp in spc)
                    Log.Trace(sp.ApplicationName);
                return spc;
            }
        }
        public override SettingsContext Context 
        {
            get 
            {
                SettingsContext sc=base.Context;
                Log.Trace(sc);
                return sc;
            }
        }
        public override void Save() 
        {
            base.Save();            
        }

        [
        UserScopedSetting(),
        DefaultSettingValue("100, 200")
        ]
        public Point TestPoint
        {
            get
            {
                // Unboxes whatever the setter stored or, failing that, the converted default.
                return (Point)this["TestPoint"];
            }
            set
            {
                Log.Trace(value);
                this["TestPoint"] = value;
            }
        }

    }
}
