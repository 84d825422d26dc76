/*
 * Holds the XML-serialised description of a level module: its walls, random and listed obstacles,
 * collectibles and corn placements. It also has attribute flags for which of those groups to add
 * and the module's name. Height reads through to Walls, so it needs Walls to be set.
 */
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace Chicken.Modules
{
    public class ModuleData
    {
        public ModuleWalls Walls;
        public RandomlyPlacedObstacle[] RandomObstacles;
        public RandomlyPlacedCollectible[] RandomCollectibles;
        public ObstacleChoiceList[] ObstaclesData;
        public CollectibleChoiceList[] CollectiblesData;
        public CornPlacementRequest[] EdiblesData;

        public int Height { get { return Walls.Height; } }

        /// <summary>
        /// These flags and Name are serialised as XML attributes, and the arrays and Walls as child
        /// elements.
        /// </summary>
        [XmlAttribute]
        public bool AddObstacles;
        [XmlAttribute]
        public bool AddCollectibles;
        [XmlAttribute]
        public bool AddEdibles;

        [XmlAttribute]
        public EModule Name;
    }
}
