namespace PelbeNex.Properties {
    
    
    /// <summary>
    ///   The user's settings, kept between runs by Save.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LogTempToFile {
            get {
                return ((bool)(this["LogTempToFile"]));
            }
            set {
                this["LogTempToFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public decimal TemperatureUpdateRate {
            get {
                return ((decimal)(this["TemperatureUpdateRate"]));
            }
            set {
                this["TemperatureUpdateRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public decimal TemperatureFileUpdateRate {
            get {
                return ((decimal)(this["TemperatureFileUpdateRate"]));
            }
            set {
                this["TemperatureFileUpdateRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Celsius")]
        public string TemperatureUnit {
            get {
                return ((string)(this["TemperatureUnit"]));
            }
            set {
                this["TemperatureUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public decimal WarningTemperature {
            get {
                return ((decimal)(this["WarningTemperature"]));
            }
            set {
                this["WarningTemperature"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("80")]
        public decimal AlarmTemperature {
            get {
                return ((decimal)(this["AlarmTemperature"]));
            }
            set {
                this["AlarmTemperature"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string WarningTemperatureAction {
            get {
                return ((string)(this["WarningTemperatureAction"]));
            }
            set {
                this["WarningTemperatureAction"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string AlarmTemperatureAction {
            get {
                return ((string)(this["AlarmTemperatureAction"]));
            }
            set {
                this["AlarmTemperatureAction"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowTemperatureWidget {
            get {
                return ((bool)(this["ShowTemperatureWidget"]));
            }
            set {
                this["ShowTemperatureWidget"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int TemperatureWidgetTransparency {
            get {
                return ((int)(this["TemperatureWidgetTransparency"]));
            }
            set {
                this["TemperatureWidgetTransparency"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point TemperatureWidgetLocation {
            get {
                return ((global::System.Drawing.Point)(this["TemperatureWidgetLocation"]));
            }
            set {
                this["TemperatureWidgetLocation"] = value;
            }
        }
    }
}
