/*
 * Turns a service response string into a ChickenGuid by deserializing a Guid with
 * DataContractSerializer through an XmlReader over the text.
 */
using System.Xml;
using System.Runtime.Serialization;
using System.IO;

using WP7ServiceFramework.DataTypes;

namespace GuidRetriever
{
    internal static class ChickenGuidFactory
    {
        #region Methods

        public static ChickenGuid CreateChickenGuid(string response)
        {
            using (StringReader sr = new StringReader(response))
            {
                using (XmlReader xr = XmlReader.Create(sr))
                {
                    DataContractSerializer ser = new DataContractSerializer(typeof(System.Guid));
                    ChickenGuid chickenGuid = new ChickenGuid();
                    // Malformed or unexpected XML makes ReadObject throw, and the exception
                    // reaches the caller, which turns it into a deserialization error.
                    chickenGuid.Guid = (System.Guid)ser.ReadObject(xr);

                    return chickenGuid;
                }
            }
        }

        #endregion
    }
}
