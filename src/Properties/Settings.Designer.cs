namespace AgendaSync.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Driver={Microsoft Visual FoxPro Driver};sourcedb=c:\\Windent\\USER;sourcetype=DBF;exclus" +
            "ive=No;backgroundfetch=Yes;collate=Machine")]
        public string ConnectionStringUser {
            get {
                return ((string)(this["ConnectionStringUser"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Driver={Microsoft Visual FoxPro Driver};sourcedb=c:\\Windent\\DATI;sourcetype=DBF;exc" +
            "lusive=No;backgroundfetch=Yes;collate=Machine")]
        public string ConnectionStringDati {
            get {
                return ((string)(this["ConnectionStringDati"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Dsn=VFPodbc;sourcedb=c:\\Windent\\DATI;sourcetype=DBF;exclusive=No;backgroundfetch=Yes" +
            ";collate=Machine")]
        public string ConnectionString {
            get {
                return ((string)(this["ConnectionString"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PercorsoQuaderno {
            get {
                return ((string)(this["PercorsoQuaderno"]));
            }
            set {
                this["PercorsoQuaderno"] = value;
            }
        }
    }
}
