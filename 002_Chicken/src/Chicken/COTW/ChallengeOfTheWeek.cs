/*
 * Holds the data for one weekly challenge as plain settable properties. Its gameplay settings sit
 * in a separate config object, which is filled by XML deserialization from either a stream or a
 * string.
 */
using System;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments;
using Chicken.Modules;
using System.Xml.Serialization;
using System.IO;

namespace Chicken.COTW
{
    public class ChallengeOfTheWeek: IChallengeOfTheWeek
    {
        public string Title { get; set; }
        public int ChallengeId { get; set; }
        public int LaboratoryId { get; set; }
        public Int64? Seed { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan RemainingTime { get; set; }
        public int ChallengeDaysDuration { get; set; }
        public ChallengeOfTheWeekConfig ChallengeConfig { get; set; }
    }

    public class ChallengeOfTheWeekConfig
    {
        public ExperimentConstants ExperimentConstants;
        public ModuleData[] AdditionalModules;
        public FixedParamsICCPSettings FixedParamsICCPSettings;

        public static ChallengeOfTheWeekConfig FromXml(Stream inp)
        {
            // XmlSerializer maps the three public fields by their names. A new serializer is built
            // on each call.
            var s = new XmlSerializer(typeof(ChallengeOfTheWeekConfig));
            return (ChallengeOfTheWeekConfig)s.Deserialize(inp);
        }

        public static ChallengeOfTheWeekConfig FromXml(string xml)
        {
            var s = new XmlSerializer(typeof(ChallengeOfTheWeekConfig));
            // Works like the stream overload, but wraps the text in a StringReader first.
            // Malformed XML makes the serializer throw InvalidOperationException.
            return (ChallengeOfTheWeekConfig)s.Deserialize(new StringReader(xml));
        }
    }
}
