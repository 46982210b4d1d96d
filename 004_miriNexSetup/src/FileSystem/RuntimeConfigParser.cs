/*
 * Pulls a version string out of runtime-config JSON text with a regular expression instead of a
 * JSON parser, taking the first "version": "…" pair it finds.
 */
using System;
using System.Text.RegularExpressions;

namespace miriNex.Setup.FileSystem
{
    public class RuntimeConfigParser
    {
        #region Fields

        private readonly string _json;

        private readonly Regex _versionPairRegex =
            new Regex("\\s*\\\"version\\\"\\s*:\\s*\\\"(?<version>.+)\\\"", RegexOptions.Multiline | RegexOptions.Compiled);

        #endregion

        #region Construction

        public RuntimeConfigParser(string json)
        {
            _json = json;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Null when no pair matches or when matching throws, for example on null text. A line
        /// holding "version": "6.0.0" yields 6.0.0.
        /// </summary>
        public string GetVersion()
        {
            try
            {
                var matchCollection = _versionPairRegex.Matches(_json);
                if (matchCollection.Count == 0)
                {
                    return null;
                }

                var versionGroup = matchCollection[0].Groups["version"];
                return versionGroup.Success ? versionGroup.Value : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
    }
}
