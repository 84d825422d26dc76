using Chicken.Environment;
using System;
using System.Xml.Serialization;

namespace Chicken.Environment
{
	public class ChunkConstants
	{
		/// <summary>
		/// This one is self explained
		/// </summary>
		[XmlAttribute]
		public float ObstacleEvilnessDensity;
		/// <summary>
		/// This sets how evil are the collectibiles in the ships
		/// </summary>
		[XmlAttribute]
		public float CollEvilnessDensity;
		/// <summary>
		/// This sets how good are the collectibles in the ships
		/// </summary>
		[XmlAttribute]
		public float CollGoodnessDensity;
		/// <summary>
		/// This is the probability to have a corn lane
		/// </summary>
		[XmlAttribute]
		public float CornProbability;
		/// <summary>
		/// When we are in a corn lane this the length for straight collestibiles
		/// </summary>
		[XmlAttribute]
		public int CornLineLength;
		/// <summary>
		/// This sets how tall a chunk grid is. Should be larger than then screen height by enough amount to make the obstaclesnot visible to the player.
		/// </summary>
		[XmlAttribute]
		public int GridYHeight;
		/// <summary>
		/// How frequently are the prebuilt modules in the environment
		/// </summary>
		[XmlAttribute]
		public float PrebuiltModuleDensity;

		public ChunkConstants(float obstacleEvilnessDensity, float collEvilnessDensity,
			float collGoodnessDensity, int gridYHeight,
			float prebuiltModuleDensity = 0f, float cornProbability = 1f, int cornLineLength = 5)
		{
			ObstacleEvilnessDensity = obstacleEvilnessDensity;
			CollEvilnessDensity = collEvilnessDensity;
			CollGoodnessDensity = collGoodnessDensity;
			GridYHeight = gridYHeight;
			PrebuiltModuleDensity = prebuiltModuleDensity;
			CornProbability = cornProbability;
			CornLineLength = cornLineLength;
		}
		public ChunkConstants()
		{ }
	}
}
