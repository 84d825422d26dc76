/*
 * Holds every obstacle description in a dictionary keyed by name and loads it from XML. Instance
 * lazily deserializes the default level data file on first access; LoadData reads any given path
 * without caching the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Serialization;


namespace Chicken.Obstacles.Data
{
    public class ObstacleDatas
    {
        Dictionary<String, ObstacleData> _obstaclesData = new Dictionary<String, ObstacleData>();

        private const string FileName = "Data/LevelData.xml";
        private static ObstacleDatas _instance;

        public static ObstacleDatas Instance
        {
            // If loading fails, FromXml returns null, so Instance stays null and the file is read
            // again on the next access.
            get { return _instance ?? (_instance = FromXml(FileName)); }
        }

        /// <summary>
        /// Only a missing file, deserialization errors (reported by XmlSerializer as
        /// InvalidOperationException) and security errors are swallowed into a null result; other
        /// exceptions reach the caller.
        /// </summary>
        private static ObstacleDatas FromXml(string path)
        {
            ObstacleDatas obstacleDatas = null;

            try
            {
                using (System.Xml.XmlReader rd = System.Xml.XmlReader.Create(path))
                {
                    System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ObstacleDatas));
                    obstacleDatas = (ObstacleDatas)ser.Deserialize(rd);
                }
            }
            catch (FileNotFoundException) { }
            catch (System.InvalidOperationException) { }
            catch (System.Security.SecurityException) { }
            return obstacleDatas;
        }

        public static ObstacleDatas LoadData(String dataFilePath)
        {
            return FromXml(dataFilePath);
        }
        /// <summary>
        /// This array is the serialized form of the dictionary; reading it returns a new array
        /// built from the dictionary values.
        /// </summary>
        public ObstacleData[] Obstacles
        {
            get { return _obstaclesData.Values.ToArray(); }
            // Entries are keyed by Name and added to what is already there; a later obstacle with
            // a duplicate name is skipped, so the first one wins.
            set { foreach (ObstacleData obstacle in value) if (!_obstaclesData.ContainsKey(obstacle.Name)) _obstaclesData.Add(obstacle.Name, obstacle); }
        }

        /// <summary>
        /// Excluded from XML so the data is serialized only once, through Obstacles.
        /// </summary>
        [XmlIgnore]
        public Dictionary<String, ObstacleData> ObstaclesData
        {
            get { return _obstaclesData; }
            set { _obstaclesData = value; }
        }
    }
}
