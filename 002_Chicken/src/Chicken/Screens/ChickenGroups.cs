/*
 * XML-serializable credits data: groups of named people with roles, plus a display form carrying
 * layout positions.
 */
using System.Xml.Serialization;

namespace Chicken.Screens
{
    public struct ChickenGroups
    {
        public Group[] Groups;
    }

    public struct Group
    {
        /// <summary>
        /// Serialized as an XML attribute rather than as an element.
        /// </summary>
        [XmlAttribute]
        public string Name;
        public Person[] People;
    }

    public struct Person
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string Role;
    }

    /// <summary>
    /// Pairs a group with a title position and arrays of positions and names for drawing.
    /// </summary>
    public struct DisplayGroup
    {
        public Group Group;
        public Microsoft.Xna.Framework.Vector2 TitlePosition;
        public Microsoft.Xna.Framework.Vector2[] Positions;
        public string[] Names;
    }
}
