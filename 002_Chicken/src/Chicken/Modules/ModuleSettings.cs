/*
 * A value type holding a module's selection probability and its obstacle and collectible evilness
 * and goodness, serialised as XML attributes. Probability implements IGetSetProbability and
 * defaults to RandomModuleProbability, which is 100, when no value is given to the constructor.
 */
using Chicken.Environment;
using System.Xml.Serialization;

namespace Chicken.Modules
{
    public struct ModuleSettings : IGetSetProbability
    {
        public const int RandomModuleProbability = 100;

        #region Implementation of IGetSetProbability

        [XmlAttribute]
        public float Probability { get; set; }

        #endregion

        [XmlAttribute]
        public int ObstacleEvilness;

        [XmlAttribute]
        public int CollectibleEvilness;

        [XmlAttribute]
        public int CollectibleGoodness;

        public ModuleSettings(int obstEvil, int collEvil, int collGood, float probab = RandomModuleProbability)
            : this()
        {
            ObstacleEvilness = obstEvil;
            CollectibleEvilness = collEvil;
            CollectibleGoodness = collGood;
            Probability = probab;
        }
    }

}
