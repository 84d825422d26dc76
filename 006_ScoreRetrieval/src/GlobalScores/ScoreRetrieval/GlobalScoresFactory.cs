/*
 * Deserializes the XML text of a score service response into a typed response object, one method
 * per response kind. Each wraps the string in a StringReader and an XmlReader and reads it with a
 * DataContractSerializer. Bad XML or a contract mismatch throws XmlException or
 * SerializationException to the caller, which also treats a null result as a failure.
 */
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using WP7ServiceFramework.DataTypes;

namespace GlobalScores.ScoreRetrieval
{
    /// <summary>
    /// Utility class to build the response object.
    /// </summary>
    internal static class GlobalScoresFactory
    {
        public static GlobalScoresResponse CreateGlobalScores(string response)
        {
            using (StringReader stringReader = new StringReader(response))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    DataContractSerializer dcs = new DataContractSerializer(typeof(GlobalScoresResponse));
                    // ReadObject runs inside both using blocks, so the object is fully read before
                    // the readers are disposed.
                    return dcs.ReadObject(xmlReader) as GlobalScoresResponse;
                }
            }
        }

        /// <summary>
        /// Same steps as CreateGlobalScores; only the contract type differs.
        /// </summary>
        public static CotWScoresResponse CreateCotWScores(string response)
        {
            using (StringReader stringReader = new StringReader(response))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    DataContractSerializer dcs = new DataContractSerializer(typeof(CotWScoresResponse));
                    return dcs.ReadObject(xmlReader) as CotWScoresResponse;
                }
            }
        }
    }
}
