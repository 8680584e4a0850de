using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Globalization;

namespace AlveTra.Configuration
{
    /// <summary>
    /// User preferences that are persisted between application sessions.
    /// </summary>
    [Serializable()]
    public class Settings
    {
        /// <summary>
        /// Create a new instance of <see cref="Settings"/>.
        /// </summary>
        public Settings()
        {
            this.FirstLoadDeviceControlTemeratureUnit = true;
            this.FirstLoadPrintOptionsTemeratureUnit = true;
            // The default unit follows the current region's measurement system: metric regions get
            // 'C', others get 'F'. The XML serializer runs this constructor before it applies the
            // saved attributes, so a saved value replaces this default.
            this.DeviceControlTemeratureUnit = RegionInfo.CurrentRegion.IsMetric ? 'C' : 'F';
            this.PrintOptionsTemeratureUnit = RegionInfo.CurrentRegion.IsMetric ? 'C' : 'F';
            this.ShowStartScreen = true;
            this.ShowMissingRegInfo = true;
            this.CompanyName = string.Empty;
            this.UserName = string.Empty;
        }

        /// <summary>
        /// The default temperature unit for the device control window
        /// </summary>
        [XmlAttribute()]
        public char DeviceControlTemeratureUnit { get; set; }

        /// <summary>
        /// The default temperature unit for the print options control window
        /// </summary>
        [XmlAttribute()]
        public char PrintOptionsTemeratureUnit { get; set; }

        /// <summary>
        /// Whether or not to display the start screen on the next launch.
        /// </summary>
        [XmlAttribute()]
        public bool ShowStartScreen { get; set; }

        /// <summary>
        /// True if this is the first time loading the device control temperature unit
        /// </summary>
        [XmlAttribute()]
        public bool FirstLoadDeviceControlTemeratureUnit { get; set; }

        /// <summary>
        /// True if this is the first time loading the print options temperature unit
        /// </summary>
        [XmlAttribute()]
        public bool FirstLoadPrintOptionsTemeratureUnit { get; set; }

        /// <summary>
        /// Whether or not to display a reminder of registration information
        /// </summary>
        [XmlAttribute()]
        public bool ShowMissingRegInfo { get; set; }

        /// <summary>
        /// The stored company name
        /// </summary>
        [XmlAttribute()]
        public string CompanyName { get; set; }

        /// <summary>
        /// The stored user name
        /// </summary>
        [XmlAttribute()]
        public string UserName { get; set; }

        /// <summary>
        /// Write the current settings to an .xml file
        /// </summary>
        public void Save()
        {
            // FileMode.Create truncates any existing file, so a failure during serialization can
            // leave a partial or empty Settings.xml behind.
            using (FileStream writer = new FileStream(GetFileName(), FileMode.Create, FileAccess.Write))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(writer, this);
            }
        }
        /// <summary>
        /// Read the current settings from an .xml file
        /// </summary>
        /// <returns>The currently saved Settings or NULL if the settings file is not found</returns>
        public static Settings Load()
        {
            try
            {
                // Only a missing file is caught. A missing folder cannot occur because GetFileName
                // creates it, while malformed XML or a file the serializer cannot read still
                // throws to the caller.
                using (FileStream reader = new FileStream(GetFileName(), FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                    // If the root element is not a Settings element, the serializer throws rather
                    // than returning null, so a null here comes only from the catch below.
                    return serializer.Deserialize(reader) as Settings;
                }
            }
            catch (FileNotFoundException)
            {
                //Gracefully handle file not found
                return null;
            }
        }
        /// <summary>
        /// Both Save and Load call this, so the "Autoanalysis" folder exists before either opens
        /// the file. The path is per user, under the roaming application data folder.
        /// </summary>
        private static string GetFileName()
        {
            string appDataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string dir = Path.Combine(appDataDir, "Autoanalysis");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return Path.Combine(dir, "Settings.xml");
        }
    }
}
