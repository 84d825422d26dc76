using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Collections;

namespace Chicken.Utils
{
    /// <summary>
    /// Reads the settings from the settings file
    /// </summary>
    internal static class TitleSpecificSettingsReader
    {
        private const string GuidServiceURIKeyName = "GuidServiceURI";
        private const string GlobalScoresServiceURIKeyName = "GlobalScoresServiceURI";
        private const string WeeklyChallengeServiceURIKeyName = "WeeklyChallengeServiceURI";

        private const string DefaultBaseURI = "http://localhost/";

        private const string DefaultGuidServiceURI = "http://localhost/GuidService";
        private const string DefaultGlobalScoresServiceURI = "http://localhost/GlobalScores";
        private const string DefaultWeeklyChallengeServiceURI = "http://localhost/WeeklyChallenge";

        /// <summary>
        /// Gets the Guid service URI from the titles specific settings file.
        /// </summary>
        public static Uri GuidServiceURI { get; private set; }

        /// <summary>
        /// Gets the global scores service URI from the titles specific settings file.
        /// </summary>
        public static Uri GlobalScoresServiceURI { get; private set; }

        /// <summary>
        /// Gets the global weekly challenge URI from the titles specific settings file.
        /// </summary>
        public static Uri WeeklyChallengeServiceURI { get; private set; }

        /// <summary>
        /// Reads the settings from the file - service URIs.
        /// </summary>
        public static void ReadSettings()
        {
            Dictionary<string, string> titleSettings = new Dictionary<string, string>();

            try
            {
                // Expects a root holding Item elements, each with Key and Value children.
                XElement titleSettingsRoot = XElement.Load("TitleSpecificSettings.xml");
                IEnumerable<KeyValuePair<string, string>> pairs =
                        from element in titleSettingsRoot.Descendants("Item")
                        select new KeyValuePair<string, string>(element.Element("Key").Value, element.Element("Value").Value);
                foreach (var pair in pairs)
                {
                    // Keys must be unique: a repeated Key throws ArgumentException out of
                    // ReadSettings.
                    titleSettings.Add(pair.Key, pair.Value);
                }
            }
            catch (System.Security.SecurityException)
            {
                // Leave the titleSettings dictionary empty. This way the BuildUri will use the default value.
            }
            catch (System.IO.FileNotFoundException)
            {
                // Fallback to the default URI..
            }
            catch (System.NullReferenceException)
            {
                // Something isn't okay with the title settings. Fallback to the default URIs.
            }

            // Each URI falls back on its own, so one bad entry does not discard the others. These
            // properties stay null until ReadSettings has run.
            GuidServiceURI = BuildUri(titleSettings, GuidServiceURIKeyName, DefaultGuidServiceURI);
            GlobalScoresServiceURI = BuildUri(titleSettings, GlobalScoresServiceURIKeyName, DefaultGlobalScoresServiceURI);
            WeeklyChallengeServiceURI = BuildUri(titleSettings, WeeklyChallengeServiceURIKeyName, DefaultWeeklyChallengeServiceURI);
        }

        private static Uri BuildUri(Dictionary<string, string> titleSettings, string uriKeyName, string defaultUri)
        {
            // A relative or malformed value also falls back, because UriKind.Absolute rejects it.
            try
            {
                // Throws KeyNotFoundException or UriFormatException.
                return new Uri(titleSettings[uriKeyName], UriKind.Absolute);
            }
            catch (KeyNotFoundException)
            {
                // Fallback to the default URI.
                return new Uri(defaultUri, UriKind.Absolute);
            }
            catch (UriFormatException)
            {
                // Fallback to the default URI.
                return new Uri(defaultUri, UriKind.Absolute);
            }
        }
    }

}
