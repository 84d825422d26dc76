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

		/// <summary>
		/// Arguments map by position: the first three go to the three densities and the fourth to
		/// GridYHeight. After that come PrebuiltModuleDensity, CornProbability and CornLineLength,
		/// whose defaults are 0, 1 and 5.
		/// </summary>
		public ChunkConstants(float decorCalculationBasedOnProbability, float collectibleCalculationBasedOnProbability,
			float underwaterCalculationBasedOnProbability, int underwaterProbabilitiesSum,
			float minOverlapingPercent = 0f, float maxOverlapingPercent = 1f, int numberOfChunkRepeatTimes = 5)
		{
			ObstacleEvilnessDensity = decorCalculationBasedOnProbability;
			CollEvilnessDensity = collectibleCalculationBasedOnProbability;
			CollGoodnessDensity = underwaterCalculationBasedOnProbability;
			GridYHeight = underwaterProbabilitiesSum;
			PrebuiltModuleDensity = minOverlapingPercent;
			CornProbability = maxOverlapingPercent;
			CornLineLength = numberOfChunkRepeatTimes;
		}
		/// <summary>
		/// Passes 0 as the fifth argument, so the result has PrebuiltModuleDensity 0,
		/// CornProbability 1 and CornLineLength 5.
		/// </summary>
		public ChunkConstants(float minCollectibleYOffset, float maxCollectibleYOffset, float maxObstacleYOffset, int nrOfPieces)
			: this(minCollectibleYOffset, maxCollectibleYOffset, maxObstacleYOffset, nrOfPieces, 0f)
		{ }
		/// <summary>
		/// XmlSerializer needs a parameterless constructor; it fills the attributes after
		/// construction.
		/// </summary>
		public ChunkConstants()
		{ }
	}
}
