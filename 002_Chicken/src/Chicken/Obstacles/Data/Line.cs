/*
 * A line segment between two points with a type tag. It computes intersection parameters against
 * another segment and, from them, whether the two segments meet and where.
 */
using System;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Data
{
    public class Line
    {
        public Vector2 StartingPoint { get; set; }
        public Vector2 EndingPoint { get; set; }
        public string Type { get; set; }
        
        public Line()
        {
            
        }

        /// <summary>
        /// Without an explicit type, the tag is "default".
        /// </summary>
        public Line(Vector2 sp, Vector2 ep)
        {
            StartingPoint = sp;
            EndingPoint = ep;
            Type = "default";
        }

        public Line(Vector2 sp, Vector2 ep, string type)
        {
            StartingPoint = sp;
            EndingPoint = ep;
            Type = type;
        }

        /// <summary>
        /// Solves for ua and ub, the fractions along this segment and along l where the two
        /// infinite lines cross. The denominator is the cross product of the two direction vectors,
        /// so it is zero for parallel or collinear lines, or a zero-length segment; then false is
        /// returned with both outputs left at 0. Example: this from (0,0) to (2,0), l from (1,-1)
        /// to (1,1): denominator 4, ua 0.5, ub 0.5.
        /// </summary>
        public bool IntersectLine(Line l, out float ua, out float ub)
        {
            ua = 0;
            ub = 0;
            float denominator = (l.EndingPoint.Y - l.StartingPoint.Y) * (EndingPoint.X - StartingPoint.X) - (l.EndingPoint.X - l.StartingPoint.X) * (EndingPoint.Y - StartingPoint.Y);
            if (denominator == 0)
                return false;
            ua = ((l.EndingPoint.X - l.StartingPoint.X) * (StartingPoint.Y - l.StartingPoint.Y) - (l.EndingPoint.Y - l.StartingPoint.Y) * (StartingPoint.X - l.StartingPoint.X)) / denominator;
            ub = ((EndingPoint.X - StartingPoint.X) * (StartingPoint.Y - l.StartingPoint.Y) - (EndingPoint.Y - StartingPoint.Y) * (StartingPoint.X - l.StartingPoint.X)) / denominator;
            return true;
        }

        /// <summary>
        /// Parallel lines throw ArgumentException instead of returning false, so callers must avoid
        /// them or catch it.
        /// </summary>
        public bool IntersectsLine(Line l, out Vector2 intersectPoint)
        {
            float ua, ub;
            bool res = IntersectLine(l, out ua, out ub);
            if(!res)
                throw new ArgumentException("Ai uitat de linii paralele.");
            // Both parameters must lie in [0,1] for the crossing to be on both segments; touching
            // at an endpoint counts.
            bool intersectsLine = (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1);
            if (intersectsLine)
            {
                // The point is taken along this segment using ua; with the example above it is
                // (1,0).
                float x = StartingPoint.X + ua * (EndingPoint.X - StartingPoint.X);
                float y = StartingPoint.Y + ua * (EndingPoint.Y - StartingPoint.Y);
                intersectPoint = new Vector2(x, y);
                return true;
            }
            // When the segments do not meet, the out value is the zero vector.
            intersectPoint = new Vector2();
            return false;
        }
        
    }
}
