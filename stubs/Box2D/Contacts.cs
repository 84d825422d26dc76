// Stand-in for Box2D.XNA (the physics library the game was built on, served by no registry):
// contacts, their callbacks and the overlap tests between circles, polygons and edges.
using System;
using Microsoft.Xna.Framework;

namespace Box2D.XNA
{
    public interface IContactListener
    {
        void BeginContact(Contact contact);
        void EndContact(Contact contact);
    }

    public interface IContactFilter
    {
        bool ShouldCollide(Fixture fixtureA, Fixture fixtureB);
    }

    /// <summary>Named by the game's listener signature only.</summary>
    public struct ContactImpulse
    {
    }

    /// <summary>The contact points of a touching pair: none for sensors, one or two otherwise.</summary>
    public struct Manifold
    {
        public int _pointCount;
        internal Vector2 Normal;
        internal Vector2 Point0, Point1;
        internal float Separation0, Separation1;

        internal void Add(Vector2 point, float separation)
        {
            if (_pointCount == 0)
            {
                Point0 = point;
                Separation0 = separation;
            }
            else
            {
                Point1 = point;
                Separation1 = separation;
            }
            _pointCount++;
        }
    }

    /// <summary>The normal points from fixture A to fixture B.</summary>
    public struct WorldManifold
    {
        public Vector2 _normal;
        public Vector2[] _points;
    }

    public class ContactEdge
    {
        public Contact Contact;
        public ContactEdge Next;
        internal ContactEdge Prev;
    }

    /// <summary>
    /// One pair of touching fixtures. The same object lives from BeginContact to EndContact.
    /// When the shapes differ, fixture A is the edge or polygon and fixture B the circle.
    /// </summary>
    public class Contact
    {
        internal Fixture _fixtureA, _fixtureB;
        internal Manifold _manifold;
        internal bool _touching;
        internal ContactEdge _nodeA = new ContactEdge(), _nodeB = new ContactEdge();

        internal Contact(Fixture a, Fixture b)
        {
            _fixtureA = a;
            _fixtureB = b;
            _nodeA.Contact = _nodeB.Contact = this;
        }

        public Fixture GetFixtureA() => _fixtureA;

        public Fixture GetFixtureB() => _fixtureB;

        public bool IsTouching() => _touching;

        public void GetManifold(out Manifold manifold)
        {
            manifold = _manifold;
        }

        /// <summary>
        /// This stub copies the normal and both points stored at the last Evaluate, whatever
        /// _pointCount is, so points beyond the count are zero vectors. Box2D instead computes the
        /// world manifold from the bodies' transforms at the time of the call.
        /// </summary>
        public void GetWorldManifold(out WorldManifold worldManifold)
        {
            worldManifold = new WorldManifold
            {
                _normal = _manifold.Normal,
                _points = new[] { _manifold.Point0, _manifold.Point1 },
            };
        }

        internal bool IsSensor => _fixtureA._isSensor || _fixtureB._isSensor;

        /// <summary>Works out the manifold from the fixtures' current world geometry.</summary>
        internal void Evaluate()
        {
            Geometry.Collide(_fixtureA._geometry, _fixtureB._geometry, out _manifold);
        }
    }

    /// <summary>A shape placed in the world: a circle, or a convex outline (an edge is a two-vertex outline).</summary>
    internal class Geometry
    {
        internal const float LinearSlop = 0.005f;

        public ShapeType Kind;
        public Vector2 Center;
        public float Radius;
        public Vector2[] V, N;
        public bool HasGhost0, HasGhost3;
        public Vector2 Ghost0, Ghost3;
        public Vector2 Min, Max;

        public static float Cross(Vector2 a, Vector2 b) => a.X * b.Y - a.Y * b.X;

        public static Vector2 Cross(float w, Vector2 r) => new Vector2(-w * r.Y, w * r.X);

        public static Vector2 OutwardNormal(Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            var n = new Vector2(e.Y, -e.X);
            return n == Vector2.Zero ? n : Vector2.Normalize(n);
        }

        public static Geometry Convex(ShapeType kind, Vector2[] v)
        {
            var g = new Geometry { Kind = kind, V = v, N = new Vector2[v.Length] };
            g.Min = g.Max = v[0];
            for (int i = 0; i < v.Length; i++)
            {
                g.N[i] = OutwardNormal(v[i], v[(i + 1) % v.Length]);
                g.Min = Vector2.Min(g.Min, v[i]);
                g.Max = Vector2.Max(g.Max, v[i]);
            }
            return g;
        }

        public bool Overlaps(Geometry other)
        {
            return Min.X <= other.Max.X + LinearSlop && other.Min.X <= Max.X + LinearSlop &&
                   Min.Y <= other.Max.Y + LinearSlop && other.Min.Y <= Max.Y + LinearSlop;
        }

        /// <summary>Contact points closer than the slop, with the normal from a to b; a circle is never a with a non-circle b.</summary>
        public static void Collide(Geometry a, Geometry b, out Manifold m)
        {
            m = new Manifold();
            if (a.Kind == ShapeType.Circle)
            {
                Vector2 d = b.Center - a.Center;
                float dist = d.Length();
                float separation = dist - a.Radius - b.Radius;
                // Here two circles get a contact point while the gap between them is no more than
                // LinearSlop. Box2D's circle test returns a point only when the centres are closer
                // than the sum of the two radii.
                if (separation > LinearSlop)
                {
                    return;
                }
                m.Normal = dist > 1e-6f ? d / dist : Vector2.UnitY;
                m.Add(a.Center + m.Normal * (a.Radius + separation / 2), separation);
            }
            else if (b.Kind == ShapeType.Circle)
            {
                ConvexCircle(a, b, ref m);
            }
            else
            {
                ConvexConvex(a, b, ref m);
            }
        }

        static void ConvexCircle(Geometry a, Geometry b, ref Manifold m)
        {
            Vector2 c = b.Center;
            int face = 0;
            float s = MaxFaceSeparation(a, c, out face);
            if (s > b.Radius + LinearSlop)
            {
                return;
            }
            Vector2 v1 = a.V[face], v2 = a.V[(face + 1) % a.V.Length];
            Vector2 e = v2 - v1;
            float u = MathHelper.Clamp(Vector2.Dot(c - v1, e) / e.LengthSquared(), 0, 1);
            if (a.Kind == ShapeType.Edge)
            {
                // Near an end joined to a neighbouring edge, the neighbour answers for the circle.
                Vector2 start = face == 0 ? v1 : v2, end = face == 0 ? v2 : v1;
                float t = face == 0 ? u : 1 - u;
                if (t <= 0 && a.HasGhost0 && Vector2.Dot(c - start, start - a.Ghost0) < 0 ||
                    t >= 1 && a.HasGhost3 && Vector2.Dot(c - end, a.Ghost3 - end) > 0)
                {
                    return;
                }
            }
            Vector2 q, normal;
            float separation;
            if (s <= 0)
            {
                normal = a.N[face];
                q = c - normal * s;
                separation = s - b.Radius;
            }
            else
            {
                q = v1 + u * e;
                Vector2 d = c - q;
                float dist = d.Length();
                separation = dist - b.Radius;
                if (separation > LinearSlop)
                {
                    return;
                }
                normal = dist > 1e-6f ? d / dist : a.N[face];
            }
            m.Normal = normal;
            m.Add(q + normal * separation / 2, separation);
        }

        static float MaxFaceSeparation(Geometry a, Vector2 p, out int face)
        {
            face = 0;
            float best = float.MinValue;
            for (int i = 0; i < a.V.Length; i++)
            {
                float s = Vector2.Dot(a.N[i], p - a.V[i]);
                if (s > best)
                {
                    best = s;
                    face = i;
                }
            }
            return best;
        }

        static float MaxSeparation(Geometry a, Geometry b, out int face)
        {
            face = 0;
            float best = float.MinValue;
            for (int i = 0; i < a.V.Length; i++)
            {
                float s = float.MaxValue;
                foreach (Vector2 v in b.V)
                {
                    s = Math.Min(s, Vector2.Dot(a.N[i], v - a.V[i]));
                }
                if (s > best)
                {
                    best = s;
                    face = i;
                }
            }
            return best;
        }

        /// <summary>Separating axes over both outlines; the incident face is clipped to the reference face.</summary>
        static void ConvexConvex(Geometry a, Geometry b, ref Manifold m)
        {
            int faceA, faceB;
            float sA = MaxSeparation(a, b, out faceA);
            if (sA > LinearSlop)
            {
                return;
            }
            float sB = MaxSeparation(b, a, out faceB);
            if (sB > LinearSlop)
            {
                return;
            }
            bool flip = sB > sA + 0.1f * LinearSlop;
            Geometry reference = flip ? b : a, incident = flip ? a : b;
            int face = flip ? faceB : faceA;
            Vector2 n = reference.N[face];
            Vector2 r1 = reference.V[face], r2 = reference.V[(face + 1) % reference.V.Length];

            int k = 0;
            float minDot = float.MaxValue;
            for (int i = 0; i < incident.N.Length; i++)
            {
                float dot = Vector2.Dot(n, incident.N[i]);
                if (dot < minDot)
                {
                    minDot = dot;
                    k = i;
                }
            }
            Vector2 w1 = incident.V[k], w2 = incident.V[(k + 1) % incident.V.Length];
            Vector2 t = Vector2.Normalize(r2 - r1);
            if (!Clip(ref w1, ref w2, t, r1) || !Clip(ref w1, ref w2, -t, r2))
            {
                return;
            }
            m.Normal = flip ? -n : n;
            foreach (Vector2 w in new[] { w1, w2 })
            {
                float separation = Vector2.Dot(n, w - r1);
                if (separation <= LinearSlop)
                {
                    m.Add(w - n * separation / 2, separation);
                }
            }
        }

        /// <summary>Keeps the part of the segment on the side of the plane (origin, dir) where dir points.</summary>
        static bool Clip(ref Vector2 w1, ref Vector2 w2, Vector2 dir, Vector2 origin)
        {
            float d1 = Vector2.Dot(dir, w1 - origin), d2 = Vector2.Dot(dir, w2 - origin);
            if (d1 < 0 && d2 < 0)
            {
                return false;
            }
            if (d1 < 0)
            {
                w1 += (w2 - w1) * (d1 / (d1 - d2));
            }
            else if (d2 < 0)
            {
                w2 += (w1 - w2) * (d2 / (d2 - d1));
            }
            return true;
        }
    }
}
