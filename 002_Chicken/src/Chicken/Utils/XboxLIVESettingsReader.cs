/*
 * Loads key/value pairs from an XML file of Item elements with Key and Value children. It turns
 * three of those pairs into absolute URIs held in static properties. A missing file, a security
 * denial or an Item without Key or Value ends reading early, keeping the pairs already added. A
 * key that is absent or not an absolute URI leaves its property null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.IO;

namespace Chicken.Utils
{
    internal static class XboxLIVESettingsReader
    {
        public static Uri EltaNixServicesURI { get; private set; }
        public static Uri EltaNixSessionMessagesURI { get; private set; }
        public static Uri EltaNixAudienceURI { get; private set; }

        private const string EltaNixServicesURIKeyName = "ServicesURL";
        private const string EltaNixSessionMessagesURIKeyName = "ActiveServicesURL";
        private const string EltaNixAudienceURIKeyName = "XSTSAudienceURI";

        public static void ReadSettings()
        {
            var titleSettings = new Dictionary<string, string>();

            try
            {
                var settings = XElement.Load("XboxLIVESettings.xml");
                // Element returns null for a missing child, so .Value throws
                // NullReferenceException, which is caught below. The query runs lazily inside the
                // foreach.
                var keyValues = from element in settings.Descendants("Item")
                    select new KeyValuePair<string, string>(element.Element("Key").Value, element.Element("Value").Value);

                foreach (var kvp in keyValues)
                {
                    titleSettings.Add(kvp.Key, kvp.Value);
                }

            }
            catch (System.Security.SecurityException)
            {
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            catch (System.NullReferenceException)
            {
            }

            EltaNixServicesURI =
                BuildUri(titleSettings, EltaNixServicesURIKeyName);
            EltaNixSessionMessagesURI =
                BuildUri(titleSettings, EltaNixSessionMessagesURIKeyName);
            EltaNixAudienceURI =
                BuildUri(titleSettings, EltaNixAudienceURIKeyName);
        }

        private static Uri BuildUri(Dictionary<string, string> titleSettings, string uriKeyName)
        {
            Uri uri = null;
            try
            {
                // A missing key throws KeyNotFoundException and a relative or malformed string
                // throws UriFormatException. Both are caught, so uri stays null.
                uri = new Uri(titleSettings[uriKeyName], UriKind.Absolute);
            }
            catch (KeyNotFoundException) { }
            catch (UriFormatException) { }
            return uri;
        }
    }
}
