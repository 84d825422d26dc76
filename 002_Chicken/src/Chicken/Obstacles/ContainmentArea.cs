/*
 * Tests whether a point lies inside a four-cornered area by splitting it along the v1–v3 diagonal
 * into two triangles. The corners must be given in order around the shape. DrawArea outlines both
 * triangles with debug lines in the gameplay camera.
 */
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles
{
    class ContainmentArea
    {
        public ContainmentArea(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4)
        {
            // The triangles (v1,v2,v3) and (v3,v4,v1) share the v1–v3 edge and together cover the
            // quad.
            _t1 = new Triangle(v1, v2, v3);
            _t2 = new Triangle(v3, v4, v1);
        }

        private Triangle _t1, _t2;

        public bool IsPlayerContained(Vector2 playerPos)
        {
            return _t1.IsInside(playerPos) || _t2.IsInside(playerPos);
        }

        public void DrawArea()
        {
            Camera cam = GameComponents.Instance.GameplayScreen.Camera;
            Renderer.DrawDebugLine(_t1.V1, _t1.V2, Color.Red, cam);
            Renderer.DrawDebugLine(_t1.V2, _t1.V3, Color.Red, cam);
            Renderer.DrawDebugLine(_t1.V3, _t1.V1, Color.Red, cam);

            Renderer.DrawDebugLine(_t2.V1, _t2.V2, Color.Green, cam);
            Renderer.DrawDebugLine(_t2.V2, _t2.V3, Color.Green, cam);
            Renderer.DrawDebugLine(_t2.V3, _t2.V1, Color.Green, cam);
        }
    }

    class Triangle
    {
        public Triangle(Vector2 v1, Vector2 v2, Vector2 v3)
        {
            _v1 = v1;
            _v2 = v2;
            _v3 = v3;
        }

        private Vector2 _v1, _v2, _v3;

        /// <summary>
        /// The point is inside when all three edges give the same orientation sign. A point on one
        /// edge line gives a single zero, and counts only when a second orientation is also zero,
        /// as happens at a vertex.
        /// </summary>
        public bool IsInside(Vector2 vp)
        {
            var o1 = Orientation(_v1, _v2, vp);
            var o2 = Orientation(_v2, _v3, vp);
            var o3 = Orientation(_v3, _v1, vp);

            if (o1 == o2 && o2 == o3) return true;

            if (o1 == 0)
                return o2 == 0 || o3 == 0;
            if (o2 == 0)
                return o1 == 0 || o3 == 0;
            if (o3 == 0)
                return o1 == 0 || o2 == 0;
            return false;

        }

        int Orientation(Vector2 v1, Vector2 v2, Vector2 p)
        {
            // The z component of the cross product of edge and point vectors. For v1 (0,0), v2
            // (1,0) and p (0,1) it is 1·1 − 0·0 = 1.
            var val = (v2.X - v1.X) * (p.Y - v1.Y) - (p.X - v1.X) * (v2.Y - v1.Y);
            if (val > 0)
                return 1; // orientation clockwise

            if (val < 0)
                return -1; // orientation anticlockwise
            return 0; // collinear
        }

        public Vector2 V3
        {
            get { return _v3; }
            set { _v3 = value; }
        }

        public Vector2 V2
        {
            get { return _v2; }
            set { _v2 = value; }
        }

        public Vector2 V1
        {
            get { return _v1; }
            set { _v1 = value; }
        }
    }
}
