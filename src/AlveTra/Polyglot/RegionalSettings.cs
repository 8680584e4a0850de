/*
 * Holds the persisted regional choices (selected culture name, known language list, temperature
 * scale) and reads or writes them as XML in the user's application data folder. RegionalManager
 * calls Load once at startup and Save when the user's choices are stored. A missing file makes
 * Load return null, and the caller then builds defaults from the constructor.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Threading;
using System.Globalization;

namespace AlveTra.Polyglot
{
    [Serializable]    
    public enum TermeratureScale
    {
        Fahrenheit,
        Celsius
    }

    [Serializable]
    public class RegionalSettings
    {
        private string _selectedLanguage = "en";
        private List<string> _supportedLanguages = new List<string>();
        private TermeratureScale _tempScale;

        /// <summary>
        /// Defaults come from the current thread's UI language and whether the current region is
        /// metric. XmlSerializer also runs this constructor, so attributes missing from the file
        /// keep these values.
        /// </summary>
        public RegionalSettings()
        {
            _selectedLanguage = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;

            _tempScale = RegionInfo.CurrentRegion.IsMetric ? TermeratureScale.Celsius : TermeratureScale.Fahrenheit;
        }

        [XmlAttribute]
        public string SelectedLanguage
        {
            get { return _selectedLanguage; }
            set { _selectedLanguage = value; }
        }
        
        [XmlArrayItem(typeof(string)), XmlArray(ElementName="SupportedLanguages")]
        public List<string> SupportedLanguages
        {
            get { return _supportedLanguages; }
            set { _supportedLanguages = value; }
        }

        [XmlAttribute]
        public TermeratureScale TermeratureScale                
        {
            get { return _tempScale; }
            set { _tempScale = value; }
        }

        public void Save()
        {

            // FileMode.Create truncates any existing file, so each save fully replaces the
            // previous one.
            using ( FileStream stream = new FileStream(GetFileName(), FileMode.Create, FileAccess.Write) )
            {
                XmlSerializer ser = new XmlSerializer(typeof(RegionalSettings));
                ser.Serialize(stream, this);
            }
        }

        public static RegionalSettings Load()
        {
            try
            {
                using (FileStream stream = new FileStream(GetFileName(), FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(RegionalSettings));
                    RegionalSettings settings = ser.Deserialize(stream) as RegionalSettings;
                    return settings;
                }
            }
            catch( FileNotFoundException )
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the folder as a side effect, even when called from Load.
        /// </summary>
        private static string GetFileName()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dir = Path.Combine(path, "Autoanalysis");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return Path.Combine(dir, "RegionalSettings.xml");
        }
    }
}
