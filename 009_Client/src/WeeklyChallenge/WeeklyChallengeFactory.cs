/*
 * Turns the service's XML response text into a WeeklyChallengeResponse using
 * DataContractSerializer.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using WP7ServiceFramework.DataTypes;

namespace WeeklyChallenge
{
    internal static class WeeklyChallengeFactory
    {
        public static WeeklyChallengeResponse CreateWeeklyChallengeResponse(string response)
        {
			using (var stringReader = new StringReader(response)) {
				using (var xmlReader = XmlReader.Create(stringReader)) {
					var serializer = new DataContractSerializer(typeof(WeeklyChallengeResponse));

					// The as cast yields null for a different root type; malformed XML or contract
					// mismatches throw XmlException or SerializationException, which the retriever
					// catches.
					return serializer.ReadObject(xmlReader) as WeeklyChallengeResponse;
				}
			}
        }
    }
}
