using System;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles
{
    /// <summary>
    /// Represents an imaginary triangle that contains the given point.
    /// </summary>
    internal struct ContainmentTriangle
    {
        /// <summary>
        /// An equilateral triangle with its apex at _bottom and its flat edge at a smaller Y above
        /// it.
        /// </summary>
        private Vector2 _bottom;
        private Vector2 _topLeft;
        private Vector2 _topRight;
        private float _size;
        private float _heightLength;
        public Vector2 TopLeft
        {
            get { return _topLeft; }
            set { _topLeft = value; }
        }

        public Vector2 TopRight
        {
            get { return _topRight; }
            set { _topRight = value; }
        }

        public Vector2 Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        public ContainmentTriangle(Vector2 b, float size)
        {
            _bottom = b;
            _size = size;
            // The height is √3/2 × size. For example, size 10 gives a height of about 8.66 and top
            // corners at (b.X ± 5, b.Y − 8.66).
            _heightLength = (float) Math.Sqrt(3)/2*_size;
            _topLeft = new Vector2((_bottom.X - size/2), (_bottom.Y - _heightLength));
            _topRight = new Vector2((_bottom.X + size/2), (_bottom.Y - _heightLength));

        }

        /// <summary>
        /// Tests whether the given point is contained in the triangle.
        /// </summary>
        /// <remarks>
        /// First, do some simple AABB tests.
        /// If the point is within the AABB enclosing the triangle, the horizontal distance
        /// of the point from the triangle's axis must not exceed the half-width of the
        /// triangle at the point's height.
        /// </remarks>
        public bool Contains(Vector2 point)
        {
            if (point.Y > _bottom.Y)
            {
                return false;
            }
            if (point.Y < _topLeft.Y)
            {
                return false;
            }
            if (point.X < _topLeft.X || point.X > _topRight.X)
            {
                return false;
            }
            float ap = (_bottom.Y - point.Y);
            // The half-width grows linearly from 0 at the apex to size/2 at the top. For example,
            // with size 10, a point 4.33 above the apex allows up to 2.5.
            float bh = ap * (_size/2)/_heightLength;
            float ah = point.X - _topLeft.X;
            // _topLeft.X + size/2 equals _bottom.X, so this is the horizontal distance from the
            // axis. Points exactly on an edge count as inside.
            float lb = Math.Abs(ah - _size/2);
            if(lb > bh)
            {
                return false;
            }
            return true;
        }
    }
}
