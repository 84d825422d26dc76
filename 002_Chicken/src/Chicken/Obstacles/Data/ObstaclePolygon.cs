/*
 * A collision polygon from obstacle data: its points and a type tag.
 */
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Data
{
    public class ObstaclePolygon
    {
        public Vector2[] Points;
        public string Type;
    }
}
