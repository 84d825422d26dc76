/*
 * Describes one obstacle as read by XmlSerializer: textures, name, placement data, collision
 * polygons and circles, tags, wall anchor and size.
 */
using System;
using System.Xml.Serialization;
using Chicken.Obstacles.Data;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Data
{
    public class ObstacleData
    {
        public String[] Textures;

        public string Name;

        public SimpleObstacleLocation Type;

        public EInLevelBlockSide PreferredSide;

        public ObstaclePolygon[] Polygons;

        public Circle[] Circles;

        public Single Left;

        public Single Top;

        public String[] Tags;

        public Vector2 WallAnchor;

        public int Width;

        public int Height;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances.
        /// </summary>
        public ObstacleData()
        {

        }
    }
}
