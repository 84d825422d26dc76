// Stand-in for Box2D.XNA (the physics library the game was built on, served by no registry):
// shapes, transforms and mass data, with only the members the game calls.
using System;
using Microsoft.Xna.Framework;

namespace Box2D.XNA
{
    public enum ShapeType
    {
        Circle,
        Polygon,
        Edge,
    }

    /// <summary>A position and a rotation angle.</summary>
    public struct Transform
    {
        public Vector2 Position;
        internal float Angle;

        public void Set(Vector2 position, float angle)
        {
            Position = position;
            Angle = angle;
        }

        internal Vector2 Apply(Vector2 local) => Position + Rotate(local, Angle);

        internal Vector2 ApplyInverse(Vector2 world) => Rotate(world - Position, -Angle);

        internal static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
        }
    }

    /// <summary>Mass and rotational inertia about the body origin.</summary>
    public struct MassData
    {
        public float mass;
        public float I;
    }

    public abstract class Shape
    {
        public abstract ShapeType ShapeType { get; }

        public abstract Shape Clone();

        /// <summary>Mass, centroid (local) and inertia about the origin for the given density.</summary>
        internal abstract void ComputeMass(float density, out float mass, out Vector2 center, out float inertia);

        /// <summary>The shape placed in the world by a transform, as the collision code wants it.</summary>
        internal abstract Geometry ToWorld(ref Transform xf);
    }

    public class CircleShape : Shape
    {
        public Vector2 _p;
        public float _radius;

        public override ShapeType ShapeType => ShapeType.Circle;

        public override Shape Clone() => new CircleShape { _p = _p, _radius = _radius };

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            mass = density * MathHelper.Pi * _radius * _radius;
            center = _p;
            inertia = mass * (0.5f * _radius * _radius + _p.LengthSquared());
        }

        internal override Geometry ToWorld(ref Transform xf)
        {
            var g = new Geometry { Kind = ShapeType.Circle, Center = xf.Apply(_p), Radius = _radius };
            g.Min = g.Center - new Vector2(_radius);
            g.Max = g.Center + new Vector2(_radius);
            return g;
        }
    }

    /// <summary>A convex polygon; the vertices are kept counter-clockwise (positive area).</summary>
    public class PolygonShape : Shape
    {
        Vector2[] _vertices = new Vector2[0];

        public override ShapeType ShapeType => ShapeType.Polygon;

        public override Shape Clone()
        {
            var clone = new PolygonShape();
            clone._vertices = (Vector2[])_vertices.Clone();
            return clone;
        }

        /// <summary>
        /// This stub accepts any count and reverses a clockwise list. Box2D.XNA's Set keeps the
        /// given order, expects it counter-clockwise, and asserts the count against its vertex
        /// limit.
        /// </summary>
        public void Set(Vector2[] vertices, int count)
        {
            _vertices = new Vector2[count];
            Array.Copy(vertices, _vertices, count);
            if (SignedArea(_vertices) < 0)
            {
                Array.Reverse(_vertices);
            }
        }

        public void SetAsBox(float hx, float hy)
        {
            SetAsBox(hx, hy, Vector2.Zero, 0);
        }

        public void SetAsBox(float hx, float hy, Vector2 center, float angle)
        {
            var xf = new Transform();
            xf.Set(center, angle);
            _vertices = new[]
            {
                xf.Apply(new Vector2(-hx, -hy)),
                xf.Apply(new Vector2(hx, -hy)),
                xf.Apply(new Vector2(hx, hy)),
                xf.Apply(new Vector2(-hx, hy)),
            };
        }

        public int GetVertexCount() => _vertices.Length;

        public Vector2 GetVertex(int index) => _vertices[index];

        public bool TestPoint(ref Transform xf, Vector2 p)
        {
            Vector2 local = xf.ApplyInverse(p);
            for (int i = 0; i < _vertices.Length; i++)
            {
                Vector2 v = _vertices[i];
                if (Vector2.Dot(Geometry.OutwardNormal(v, _vertices[(i + 1) % _vertices.Length]), local - v) > 0)
                {
                    return false;
                }
            }
            return true;
        }

        static float SignedArea(Vector2[] v)
        {
            float area = 0;
            for (int i = 0; i < v.Length; i++)
            {
                area += Geometry.Cross(v[i], v[(i + 1) % v.Length]);
            }
            return area / 2;
        }

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            // Sum of the triangles (origin, v[i], v[i+1]).
            float area = 0, i0 = 0;
            center = Vector2.Zero;
            for (int i = 0; i < _vertices.Length; i++)
            {
                Vector2 a = _vertices[i], b = _vertices[(i + 1) % _vertices.Length];
                float triangle = Geometry.Cross(a, b) / 2;
                area += triangle;
                center += triangle * (a + b) / 3;
                i0 += triangle * (a.LengthSquared() + Vector2.Dot(a, b) + b.LengthSquared()) / 6;
            }
            mass = density * area;
            center = area > 0 ? center / area : Vector2.Zero;
            inertia = density * i0;
        }

        internal override Geometry ToWorld(ref Transform xf)
        {
            var world = new Vector2[_vertices.Length];
            for (int i = 0; i < world.Length; i++)
            {
                world[i] = xf.Apply(_vertices[i]);
            }
            return Geometry.Convex(ShapeType.Polygon, world);
        }
    }

    /// <summary>A line segment; the ghost vertices 0 and 3 are the neighbouring segments' far ends.</summary>
    public class EdgeShape : Shape
    {
        internal Vector2 _vertex1, _vertex2;
        public Vector2 _vertex0, _vertex3;
        public bool _hasVertex0, _hasVertex3;

        public override ShapeType ShapeType => ShapeType.Edge;

        public void Set(Vector2 v1, Vector2 v2)
        {
            _vertex1 = v1;
            _vertex2 = v2;
            _hasVertex0 = _hasVertex3 = false;
        }

        public override Shape Clone() => (EdgeShape)MemberwiseClone();

        internal override void ComputeMass(float density, out float mass, out Vector2 center, out float inertia)
        {
            mass = 0;
            center = (_vertex1 + _vertex2) / 2;
            inertia = 0;
        }

        internal override Geometry ToWorld(ref Transform xf)
        {
            var g = Geometry.Convex(ShapeType.Edge, new[] { xf.Apply(_vertex1), xf.Apply(_vertex2) });
            g.HasGhost0 = _hasVertex0;
            g.HasGhost3 = _hasVertex3;
            g.Ghost0 = xf.Apply(_vertex0);
            g.Ghost3 = xf.Apply(_vertex3);
            return g;
        }
    }
}
