/*
 * Data-carrying settings for collectibles and obstacles, read from and written to XML as
 * attributes. Each struct keeps its enum name and a localized DisplayName in step through the Name
 * setter, so any path that sets Name, including XML deserialization, also refreshes the display
 * text. Both implement IGetSetProbability through their Probability property.
 */
using Chicken.Environment;
using System;
using System.Text;
using System.Xml.Serialization;

namespace Chicken.Environment
{
    public struct CollectibleSettings : IGetSetProbability
    {
        [XmlAttribute]
        public ECollectible Name
        {
            get { return _name; }
            set
            {
                // The resource key is the enum member's name as text, so each ECollectible member
                // needs a matching entry in Strings for DisplayName to be filled.
                _name = value;
                DisplayName = Strings.ResourceManager.GetString(_name.ToString(), Strings.Culture);
            }
        }

        /// <summary>
        /// Derived from Name on every set, so it is not stored in XML.
        /// </summary>
        [XmlIgnore]
        public string DisplayName;

        [XmlAttribute]
        public bool DoNotRandomlyGenerate;

        [XmlAttribute]
        public float Probability { get; set; }

        [XmlAttribute]
        public float UnlockProbability;

        [XmlAttribute]
        public int Evilness;

        [XmlAttribute]
        public bool UnlockedFromStart;

        [XmlAttribute]
        public bool IsGolden;

        private ECollectible _name;

        /// <summary>
        /// Chaining to this() zero-initialises every field first; a struct constructor must do that
        /// before it can call the Name property setter or assign the Probability auto-property. The
        /// parameter named generationProbabilityCalculation fills UnlockProbability.
        /// </summary>
        public CollectibleSettings(ECollectible name, float probability, float generationProbabilityCalculation = 100, int evilness = 10, bool unlockedFromStart = false, bool doNotRandomlyGenerate = false, bool isGolden = false)
            : this()
        {
            Name = name;
            Probability = probability;
            UnlockProbability = generationProbabilityCalculation;
            Evilness = evilness;
            UnlockedFromStart = unlockedFromStart;
            DoNotRandomlyGenerate = doNotRandomlyGenerate;
            IsGolden = isGolden;
        }
    }

    public struct ObstacleSettings : IGetSetProbability
    {
        [XmlAttribute]
        public EObstacle Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // Same lookup as for collectibles: the obstacle enum member's name is the key into
                // Strings.
                DisplayName = Strings.ResourceManager.GetString(_name.ToString(), Strings.Culture);
            }
        }

        [XmlIgnore]
        public string DisplayName;

        /// <summary>
        /// The higher the priority is the earlier the obstacle will be calculated as positioned
        /// In this way we can position first higher priority obstacles and then place other objects according to them.
        /// Example of such priority objects are trigonometric placers
        /// </summary>
        [XmlAttribute]
        public int Priority;

        [XmlAttribute]
        public float Probability { get; set; }

        [XmlAttribute]
        public float UnlockProbability;

        [XmlAttribute]
        public int Evilness;

        [XmlAttribute]
        public bool UnlockedFromStart;

        private EObstacle _name;

        /// <summary>
        /// Unlike CollectibleSettings, probability defaults to 100 here, so new
        /// ObstacleSettings(name) is fully usable.
        /// </summary>
        public ObstacleSettings(EObstacle name,
            float probability = 100,
            float unlockProbability = 100,
            int evilness = 10, int priority = 0,
			bool unlockedFromStart = false)
            : this()
        {
            Name = name;
            Probability = probability;
            UnlockProbability = unlockProbability;
            Evilness = evilness;
            Priority = priority;
            UnlockedFromStart = unlockedFromStart;
        }
    }
}
