/*
 * A circle shape from obstacle data, with a type tag and a point containment test.
 */
using System;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Data
{
    public class Circle
    {
        public Vector2 Center;
        public float Radius;
        public string Type;

        public bool Contains(Vector2 point)
        {
            // The boundary counts as inside: a point exactly Radius away returns true.
            if (Vector2.Distance(point, Center) > Radius)
                return false;
            return true;
        }
    }
}
