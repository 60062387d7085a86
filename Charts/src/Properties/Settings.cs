/*
 * Keeps the user's chart, colour, tool, time-frame and connection settings between runs through
 * ApplicationSettingsBase, whose indexer each property reads and writes under its own name. A
 * setting that has never been saved is read from the text of its DefaultSettingValue attribute:
 * plain values are converted from that text, and the XML-serialized ones are deserialized from it.
 * The whole program shares one instance through Default. Save first reassigns the five settings of
 * collection or scheme type and then lets the base class write everything out.
 */
namespace WellaRio.Properties {
    
    
    /// <summary>
    /// The user's settings, kept from one run to the next.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once, when the class is first used, and wrapped by Synchronized, which
        /// serializes access to the settings from different threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Every caller gets this same instance, so a value changed through it is seen everywhere
        /// and is written by the next call to Save.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The key passed to the indexer must match the property name exactly, because
        /// ApplicationSettingsBase finds the setting by that name. Renaming only one of the two
        /// makes the lookup throw SettingsPropertyNotFoundException; the same holds for every
        /// property below.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool drawGridHorizontal {
            get {
                // The stored object is unboxed straight to bool. The default text "True" has
                // already been converted to a bool when the setting was first loaded.
                return ((bool)(this["drawGridHorizontal"]));
            }
            set {
                this["drawGridHorizontal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool drawGridVertical {
            get {
                return ((bool)(this["drawGridVertical"]));
            }
            set {
                this["drawGridVertical"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool drawPriceAxis {
            get {
                return ((bool)(this["drawPriceAxis"]));
            }
            set {
                this["drawPriceAxis"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool drawTimeAxis {
            get {
                return ((bool)(this["drawTimeAxis"]));
            }
            set {
                this["drawTimeAxis"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool drawCursorCross {
            get {
                return ((bool)(this["drawCursorCross"]));
            }
            set {
                this["drawCursorCross"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"True")]
        public bool drawChartFirst {
            get {
                return ((bool)(this["drawChartFirst"]));
            }
            set {
                this["drawChartFirst"] = value;
            }
        }
        
        /// <summary>
        /// Unlike the drawing flags above it, which default to True, this one starts as False.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"False")]
        public bool drawLocalTimes {
            get {
                return ((bool)(this["drawLocalTimes"]));
            }
            set {
                this["drawLocalTimes"] = value;
            }
        }
        
        /// <summary>
        /// The default is XmlSerializer output for one WellaRio.Settings.ColorScheme: a scheme
        /// named ColorScheme with colours given by name. Its element names must match the
        /// serialized members of that type, because XmlSerializer skips elements it does not know
        /// and those values would be lost.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ColorScheme xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <Name>ColorScheme</Name>
  <BackColor>White</BackColor>
  <ForeColor>Black</ForeColor>
  <AxisColor>LightGray</AxisColor>
  <ToolColor>Cyan</ToolColor>
  <LabelColor>LightBlue</LabelColor>
</ColorScheme>")]
        public global::WellaRio.Settings.ColorScheme colorScheme {
            get {
                return ((global::WellaRio.Settings.ColorScheme)(this["colorScheme"]));
            }
            set {
                this["colorScheme"] = value;
            }
        }
        
        /// <summary>
        /// The default is an empty ArrayOfColorScheme, so the collection starts with no schemes
        /// rather than as null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfColorScheme xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />")]
        public global::WellaRio.Settings.ColorSchemeCollection colorSchemes {
            get {
                return ((global::WellaRio.Settings.ColorSchemeCollection)(this["colorSchemes"]));
            }
            set {
                this["colorSchemes"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string selectedColorScheme {
            get {
                return ((string)(this["selectedColorScheme"]));
            }
            set {
                this["selectedColorScheme"] = value;
            }
        }
        
        /// <summary>
        /// These three settings store a tool as its full type name in a string, not as an object.
        /// Only the name is saved, and it must be turned back into a tool by whoever reads it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"WellaRio.Tools.DrawTool")]
        public string lmbToolType {
            get {
                return ((string)(this["lmbToolType"]));
            }
            set {
                this["lmbToolType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"WellaRio.Tools.HandTool")]
        public string mmbToolType {
            get {
                return ((string)(this["mmbToolType"]));
            }
            set {
                this["mmbToolType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"WellaRio.Tools.NoneTool")]
        public string rmbToolType {
            get {
                return ((string)(this["rmbToolType"]));
            }
            set {
                this["rmbToolType"] = value;
            }
        }
        
        /// <summary>
        /// Each interval is counted in minutes, as the display names show: 1 hour is 60, 1 day is
        /// 24 × 60 = 1440, and 1 week is 7 × 1440 = 10080. 1 month is 30 × 1440 = 43200, so a month
        /// is taken as 30 days. The entries are in ascending order of interval.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfTimeFrame xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <TimeFrame><displayName>1 min</displayName><interval>1</interval></TimeFrame>
  <TimeFrame><displayName>2 min</displayName><interval>2</interval></TimeFrame>
  <TimeFrame><displayName>5 min</displayName><interval>5</interval></TimeFrame>
  <TimeFrame><displayName>15 min</displayName><interval>15</interval></TimeFrame>
  <TimeFrame><displayName>30 min</displayName><interval>30</interval></TimeFrame>
  <TimeFrame><displayName>1 hour</displayName><interval>60</interval></TimeFrame>
  <TimeFrame><displayName>1 day</displayName><interval>1440</interval></TimeFrame>
  <TimeFrame><displayName>1 week</displayName><interval>10080</interval></TimeFrame>
  <TimeFrame><displayName>1 month</displayName><interval>43200</interval></TimeFrame>
</ArrayOfTimeFrame>")]
        public global::WellaRio.Settings.TimeFrameCollection timeFrames {
            get {
                return ((global::WellaRio.Settings.TimeFrameCollection)(this["timeFrames"]));
            }
            set {
                this["timeFrames"] = value;
            }
        }
        
        /// <summary>
        /// Starts at 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"1")]
        public int defaultEditToolWidth {
            get {
                return ((int)(this["defaultEditToolWidth"]));
            }
            set {
                this["defaultEditToolWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"")]
        public string twsHostName {
            get {
                return ((string)(this["twsHostName"]));
            }
            set {
                this["twsHostName"] = value;
            }
        }
        
        /// <summary>
        /// 7496 is the port the trading workstation listens on by default.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"7496")]
        public int twsPort {
            get {
                return ((int)(this["twsPort"]));
            }
            set {
                this["twsPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"0")]
        public int twsClientID {
            get {
                return ((int)(this["twsClientID"]));
            }
            set {
                this["twsClientID"] = value;
            }
        }
        
        /// <summary>
        /// Starts as an empty list, not null, like layouts below.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfPreset xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />")]
        public global::WellaRio.Settings.PresetCollection presets {
            get {
                return ((global::WellaRio.Settings.PresetCollection)(this["presets"]));
            }
            set {
                this["presets"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfLayout xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />")]
        public global::WellaRio.Settings.LayoutCollection layouts {
            get {
                return ((global::WellaRio.Settings.LayoutCollection)(this["layouts"]));
            }
            set {
                this["layouts"] = value;
            }
        }
        
        /// <summary>
        /// Under Mono a setting of a reference type that was changed in place is saved empty, so
        /// each one is assigned to itself first.
        /// </summary>
        public override void Save() {
            // Only these five settings are reference types that can change in place. The strings
            // are immutable and the others are value types, so a change to them always goes
            // through a setter already. The assignments must come before base.Save, which writes
            // the values as they stand when it runs.
            this.colorScheme = this.colorScheme;
            this.colorSchemes = this.colorSchemes;
            this.timeFrames = this.timeFrames;
            this.presets = this.presets;
            this.layouts = this.layouts;
            base.Save();
        }
    }
}
