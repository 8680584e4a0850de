/*
 * Works out which UI languages the application can offer, remembers the user's choice and applies
 * it to the current thread. On first access the single instance gathers languages from
 * culture-named folders beside the entry assembly. It then loads the saved RegionalSettings and
 * compares the two to find languages that appeared since the last save. Callers pick a language by
 * native name or by matching the installed OS culture, and apply it with SetLanguage, which
 * notifies LanguageSelected subscribers. Save persists the choice and the current language list,
 * so a later run can spot new additions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;


namespace AlveTra.Polyglot
{
    public class RegionalManager
    {
        static RegionalManager _instance;
        private Action _languageSelected;
        private RegionalSettings _settings;
        private bool _isFirstTime;        
        /// <summary>
        /// Pairs of culture name and native name. The default culture is added first, then each
        /// folder whose name parsed as a culture.
        /// </summary>
        private List<Tuple<String, String>> _availableLanguages = new List<Tuple<string, string>>();        
        /// <summary>
        /// Culture names available now but absent from the list stored at the last Save. It stays
        /// null on a first run or when nothing is new.
        /// </summary>
        private List<string> _addedLanguages;
        private CultureInfo _defaultCulture = new CultureInfo("en");
        private TermeratureScale _tempScale;

        private RegionalManager()
        {
        }

        public static RegionalManager Instance
        {
            get
            {
                // The order matters: BuildAddedLanguages compares the loaded folder list against
                // the loaded settings, so both must be filled first.
                if (_instance == null)
                {
                    _instance = new RegionalManager();
                    _instance.LoadCurrentlySupportedLanguages();
                    _instance.LoadLanguageSettings();
                    _instance.BuildAddedLanguages();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Matches by native name (Item2), stores that entry's culture name and applies it at once.
        /// An unknown name is only logged, and the stored setting is left as it was.
        /// </summary>
        public void SetLanguage(String language)
        {
            foreach (Tuple<string, string> lang in _availableLanguages)
            {
                if (lang.Item2 == language)
                {
                    Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Setting {0} as a default language", language);
                    _settings.SelectedLanguage = lang.Item1;
                    SetLanguage();

                    return;
                }
            }
            Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, "{0} not found", language);            
        }


        /// <summary>
        /// Sets only the calling thread's UI culture, then raises LanguageSelected. Handlers run as
        /// one multicast call, so if one throws, the later ones are skipped and the exception is
        /// logged.
        /// </summary>
        public void SetLanguage()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(_settings.SelectedLanguage);
            if (_languageSelected != null)
            {
                try
                {
                    _languageSelected();
                }
                catch(Exception ex)
                {
                    Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                }
            }
        }

        /// <summary>
        /// True when some newly added language matches the installed OS UI culture or its parent;
        /// see GetMyLanguage.
        /// </summary>
        public bool IsMyLanguageAdded()
        {
            return !String.IsNullOrEmpty(GetMyLanguage());
        }


        public void SetMyLanguageIsDefault()
        {
            string language = GetMyLanguage();
            if (String.IsNullOrEmpty(language))
            {
                return;
            }

            // GetMyLanguage returns a culture name, hence isNative is false. The choice is stored
            // but not applied until SetLanguage() is called.
            SetDefaultLanguage(language, false);
        }


        /// <summary>
        /// Only updates the stored selection; nothing is applied to the thread. With isNative true,
        /// name must equal an entry's native name, or nothing changes. With isNative false, name is
        /// kept as a culture name, unless it also equals some entry's native name, in which case
        /// that entry's culture name is used.
        /// </summary>
        public void SetDefaultLanguage(string name, bool isNative)
        {
            if (String.IsNullOrEmpty(name))
            {
                return;
            }

            String internalLanguageName = null;
            if (!isNative)
            {
                internalLanguageName = name;
            }

            var pairsWithLocalName = from pair in _availableLanguages
                                     where pair.Item2 == name
                                     select pair;

            foreach (var foundPair in pairsWithLocalName)
            {
                internalLanguageName = foundPair.Item1;
                break;
            }

            if (String.IsNullOrEmpty(internalLanguageName))
                return;

            _settings.SelectedLanguage = internalLanguageName;
        }

        /// <summary>
        /// Falls back to the default culture when nothing is selected. It rewrites
        /// SupportedLanguages with today's culture names, so BuildAddedLanguages on the next start
        /// treats only later folders as new.
        /// </summary>
        public void Save()
        {
            if (String.IsNullOrEmpty(_settings.SelectedLanguage))
            {
                _settings.SelectedLanguage = _defaultCulture.Name;
            }

            if (_settings.SupportedLanguages == null)
            {
                _settings.SupportedLanguages = new List<string>();
            }

            _settings.SupportedLanguages.Clear();
            _availableLanguages.ForEach(lang => _settings.SupportedLanguages.Add(lang.Item1));

            _settings.TermeratureScale = _tempScale;

            _settings.Save();
        }

        public TermeratureScale TermeratureScale        
        {
            get { return _tempScale; }
            set { _tempScale = value;  }
        }

        /// <summary>
        /// Builds a fresh list of native names on each call, in the same order as the internal
        /// list, so changing it has no effect here.
        /// </summary>
        public List<String> SupportedLanguages
        {
            get
            {
                List<string> languages = new List<string>();
                _availableLanguages.ForEach(lang => languages.Add(lang.Item2));

                return languages;
            }
        }


        public String SelectedLanguage
        {
            get 
            {
                CultureInfo info = new CultureInfo(_settings.SelectedLanguage); ;
                return info.NativeName;
            }
        }

        public bool IsFirstLoad
        {
            get { return _isFirstTime;  }
        }

        /// <summary>
        /// Tries an exact match with the installed UI culture, then its parent. For example,
        /// installed "fr-CA" with only "fr" available returns the parent's native name. If neither
        /// matches, it returns the default culture's native name.
        /// </summary>
        public String SuggestedLanguage
        {
            get
            {
                foreach (Tuple<string, string> lang in _availableLanguages)
                {
                    if( lang.Item1 == CultureInfo.InstalledUICulture.Name)
                    {
                        return CultureInfo.InstalledUICulture.NativeName;
                    }
                }

                foreach (Tuple<string, string> lang in _availableLanguages)
                {
                    if (lang.Item1 == CultureInfo.InstalledUICulture.Parent.Name)
                    {
                        return CultureInfo.InstalledUICulture.Parent.NativeName;
                    }
                }

                return _defaultCulture.NativeName;
            }
        }

        public event Action LanguageSelected
        {
            add
            {
                if (value != null)
                {
                    _languageSelected += value;
                }
            }

            remove
            {
                if (value != null)
                {
                    _languageSelected -= value;
                }
            }
        }


        /// <summary>
        /// Returns the first added language that equals the installed UI culture or is its parent
        /// or child. For example, installed "de-DE" matches added "de" through the installed
        /// culture's parent.
        /// </summary>
        private String GetMyLanguage()
        {
            if (_addedLanguages == null || _addedLanguages.Count == 0)
            {
                return null;
            }

            
            foreach (string lang in _addedLanguages)
            {
                CultureInfo info = new CultureInfo(lang);
                if ( CultureInfo.InstalledUICulture.Name == info.Name ||
                     info.Parent.Name == CultureInfo.InstalledUICulture.Name ||
                     CultureInfo.InstalledUICulture.Parent.Name == info.Name 
                    )
                {
                    return lang;
                }
            }

            return null;
        }

        private void LoadCurrentlySupportedLanguages()
        {
            Tracer.TraceSource.TraceEvent(TraceEventType.Information, 0, "Loading supported languages");
            
            try
            {
                _availableLanguages.Clear();
                _availableLanguages.Add( new Tuple<string, string>(_defaultCulture.Name, _defaultCulture.NativeName) );

                Assembly entryAssembly = Assembly.GetEntryAssembly();
                string entryAssemblyFile = entryAssembly.Location;
                string workingFolder = Path.GetDirectoryName(entryAssemblyFile);

                var dirs = Directory.EnumerateDirectories(workingFolder);
                foreach (string dir in dirs)
                {
                    // Strips the working folder prefix and any leading separator. For example, a
                    // working folder "C:\App" with "C:\App\de" yields "de".
                    string possibleCulture = dir.Substring(workingFolder.Length, dir.Length - workingFolder.Length);
                    if (possibleCulture[0] == Path.DirectorySeparatorChar)
                    {
                        possibleCulture = possibleCulture.Substring(1, possibleCulture.Length - 1);
                    }

                    try
                    {
                        CultureInfo culture = new CultureInfo(possibleCulture);
                        _availableLanguages.Add( new Tuple<string, string>(culture.Name, culture.NativeName) );
                    }
                    catch
                    {
                        //
                        // exception means, that the folder couldn't be opened as a resource folder
                        //

                    }
                }
            }
            catch(Exception ex)
            {
                Tracer.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
            }
        }

        private void LoadLanguageSettings()
        {
            // A null result means no settings file exists, so this counts as the first run and
            // fresh defaults are used.
            _settings = RegionalSettings.Load();
            if (_settings == null)
            {
                _isFirstTime = true;
                _settings = new RegionalSettings();
            }

            _tempScale = _settings.TermeratureScale;
        }

        /// <summary>
        /// For example, saved ["en","de"] with en, de and fr available gives ["fr"]. Nothing is
        /// built on a first run, since there is no saved list to compare against.
        /// </summary>
        private void BuildAddedLanguages()
        {
            if (_isFirstTime || _settings == null || _settings.SupportedLanguages == null)
            {
                return;
            }

            foreach (var lang in _availableLanguages)
            {
                int index = _settings.SupportedLanguages.IndexOf(lang.Item1);
                if (index < 0)
                {
                    if (_addedLanguages == null)
                    {
                        _addedLanguages = new List<string>();
                    }
                    _addedLanguages.Add(lang.Item1);
                }
            }
        }
    }
}
