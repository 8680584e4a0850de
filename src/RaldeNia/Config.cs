namespace RaldeNia {
    using System;
    using System.Configuration;
    using System.Drawing;
    using System.Globalization;

    /// <summary>
    /// Provides convenience methods to read the config file of an application.
    /// </summary>
    public class Config {

        #region Error Codes

        /// <summary>
        /// Codes are negative, and only the values in Message's switch give a descriptive text.
        /// </summary>
        internal const int errMissingEntry = -1;
        internal const int errNonBoolean = -2;
        internal const int errNonNumeric = -3;
        internal const int errOverflow = -4;
        internal const int errPositiveExpected = -11;
        internal const int errUnknownColor = -21;
        #endregion Error Codes

        /// <summary>
        /// Retrieves a boolean value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <returns>Boolean value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static bool GetBool(string key) {
            try {
                // A value that is present but empty counts as missing, so it raises the
                // missing-entry error rather than the non-boolean one.
                return Boolean.Parse(GetMandatory(key));
            } catch (FormatException fe) {
                throw new ConfigException(errNonBoolean, key, fe);
            }
        }

        /// <summary>
        /// Retrieves a boolean value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="defValue">Default boolean value to use, if the key does not exist.</param>
        /// <returns>Boolean value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static bool GetBool(string key, bool defValue) {
            // Only an absent key takes the default; an empty value goes on to GetBool and raises
            // the missing-entry error.
            if (GetOptional(key) == null) {
                return defValue;
            } else {
                return GetBool(key);
            }
        }

        /// <summary>
        /// Retrieves a color value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <returns>Color value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static Color GetColor(string key) {
            Color c = Color.FromName(GetMandatory(key));
            // FromName never fails on an unknown name, so IsKnownColor is the only check that the
            // name was recognised.
            if (!c.IsKnownColor) {
                throw new ConfigException(errUnknownColor, key);
            }
            return c;
        }

        /// <summary>
        /// Retrieves a color value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="defaultValue">Default value to use when key cannot be read.</param>
        /// <returns>Color value.</returns>
        public static Color GetColor(string key, Color defaultValue) {
            // Unlike the other defaulted readers, this one never throws: absent, empty or unknown
            // names all yield the default.
            string colorName = GetOptional(key);
            // The null check is kept because FromName is given an empty string for an absent key,
            // which leaves the colour unknown and selects the default.
            Color c = Color.FromName(colorName ?? string.Empty);
            return c.IsKnownColor ? c : defaultValue;
        }

        /// <summary>
        /// Retrieves an integer value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="ns">NumberStyle of the value read.</param>
        /// <returns>Integer value read from config file.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static int GetInteger(string key, NumberStyles ns) {
            int result;
            try {
                result = Int32.Parse(GetMandatory(key), ns);
            } catch (ArgumentException ae) {
                throw new ConfigException(errNonNumeric, key, ae);
            } catch (FormatException fe) {
                throw new ConfigException(errNonNumeric, key, fe);
            } catch (OverflowException oe) {
                throw new ConfigException(errOverflow, key, oe);
            }
            return result;
        }

        /// <summary>
        /// Retrieves an integer value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="ns">NumberStyle of the value read.</param>
        /// <param name="defValue">Default value to use, if the key does not exist.</param>
        /// <returns>Integer value read from config file.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static int GetInteger(string key, NumberStyles ns, int defValue) {
            // An empty value is not absent here, so it reaches GetInteger and raises the
            // missing-entry error.
            if (GetOptional(key) == null) {
                return defValue;
            } else {
                return GetInteger(key, ns);
            }
        }

        /// <summary>
        /// Retrieves a long value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="ns">NumberStyle of the value read.</param>
        /// <returns>Long value read from config file.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static long GetLong(string key, NumberStyles ns) {
            long result;
            try {
                result = Int64.Parse(GetMandatory(key), ns);
            } catch (ArgumentException ae) {
                throw new ConfigException(errNonNumeric, key, ae);
            } catch (FormatException fe) {
                throw new ConfigException(errNonNumeric, key, fe);
            } catch (OverflowException oe) {
                throw new ConfigException(errOverflow, key, oe);
            }
            return result;
        }

        /// <summary>
        /// Retrieves a long value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="ns">NumberStyle of the value read.</param>
        /// <param name="defValue">Default value to use, if the key does not exist.</param>
        /// <returns>Long value read from config file.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static long GetLong(string key, NumberStyles ns, long defValue) {
            if (GetOptional(key) == null) {
                return defValue;
            } else {
                return GetLong(key, ns);
            }
        }

        private static string GetMandatory(string key) {
            String result = ConfigurationManager.AppSettings[key];
            // Empty and absent values are treated alike, so no reader can return an empty string
            // from this path.
            if (String.IsNullOrEmpty(result)) {
                throw new ConfigException(errMissingEntry, key);
            }
            return result;
        }
        private static string GetOptional(string key) {
            // Returns null only for an absent key; an empty value comes back as an empty string.
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Retrieves an integer value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <returns>Integer value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static int GetPositiveInt(string key, NumberStyles ns) {
            int result = GetInteger(key, ns);
            // Zero is rejected along with negatives.
            if (result <= 0) {
                throw new ConfigException(errPositiveExpected, key);
            }
            return result;
        }

        /// <summary>
        /// Retrieves an integer value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="defValue">Default value to use, if the key does not exist.</param>
        /// <returns>Integer value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static int GetPositiveInt(string key, NumberStyles ns, int defValue) {
            // The default passes the same check, so a default of zero or below throws when the key
            // is absent.
            int result = GetInteger(key, ns, defValue);
            if (result <= 0) {
                throw new ConfigException(errPositiveExpected, key);
            }
            return result;
        }

        /// <summary>
        /// Retrieves a string value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <returns>String value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static string GetString(string key) {
            return GetMandatory(key);
        }

        /// <summary>
        /// Retrieves a string value using the key supplied.
        /// </summary>
        /// <param name="key">Key to read.</param>
        /// <param name="defValue">Default value to use, if the key does not exist.</param>
        /// <returns>String value.</returns>
        /// <exception cref="RaldeNia.ConfigException"/>
        public static string GetString(string key, string defValue) {
            // An empty value is returned as is, unlike GetString(key), which rejects it.
            string result = GetOptional(key);
            if (result == null) {
                return defValue;
            } else {
                return result;
            }
        }
    }
}
