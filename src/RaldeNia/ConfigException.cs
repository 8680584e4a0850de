namespace RaldeNia {
    using System;
    using System.Configuration;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Provides descriptive message given the error code and key whose value caused the error.
    /// </summary>
    [ExcludeFromCodeCoverage()]
    public class ConfigException : ConfigurationException {

        /// <summary>
        /// Held so the message can name the setting that failed.
        /// </summary>
        private string _configKey;
        private int _errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigException"/> class.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="configKey">Key whose value causes the exception.</param>
        public ConfigException(int errorCode, string configKey) {
            _errorCode = errorCode;
            _configKey = configKey;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigException"/> class.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="configKey">Key whose value causes the exception.</param>
        /// <param name="ex">System exception from other classes invoked.</param>
        public ConfigException(int errorCode, string configKey, Exception ex)
            : base(string.Empty, ex) {
            // The base message is empty because Message is rebuilt from the code and key on each
            // read.
            _errorCode = errorCode;
            _configKey = configKey;
        }

        /// <summary>
        /// Descriptive message of exception
        /// </summary>
        public override string Message {
            get {
                // Each case matches one of the codes in Config, so a new code there needs a case
                // here or its message falls through to the base text.
                switch (_errorCode) {
                    case Config.errMissingEntry:
                        return (String.Format("Cannot read {0} value from config file.", _configKey));
                    case Config.errNonBoolean:
                        return (String.Format("Non boolean value at {0} in config file.", _configKey));
                    case Config.errNonNumeric:
                        return (String.Format("Non numeric value at {0} in config file.", _configKey));
                    case Config.errOverflow:
                        return (String.Format("Overflow occurred at {0} in config file.", _configKey));
                    case Config.errPositiveExpected:
                        return (String.Format("Positive value expected at {0} in config file.", _configKey));
                    case Config.errUnknownColor:
                        return (String.Format("Unknown color name at {0} in config file.", _configKey));
                }

                // Codes with no case fall back to the base message, which is empty when the inner
                // exception constructor was used.
                return base.Message;
            }
        }
    }
}
