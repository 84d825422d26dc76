// Stand-in for Box2D.XNA (the physics library the game was built on, served by no registry):
// the world, its step (gravity, damping, contacts with their callbacks, contact and joint response).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Box2D.XNA
{
    public class World
    {
        const float Baumgarte = 0.2f;
        const float MaxCorrection = 0.2f;
        const float VelocityThreshold = 1;
        const float MaxTranslation = 2;
        const float MaxRotation = MathHelper.PiOver2;

        readonly List<Body> _bodies = new List<Body>();
        internal readonly List<Joint> _joints = new List<Joint>();
        readonly List<Contact> _contacts = new List<Contact>();

        /// <param name="doSleep">Bodies never sleep here.</param>
        public World(Vector2 gravity, bool doSleep)
        {
            Gravity = gravity;
        }

        public Vector2 Gravity { get; }

        public IContactListener ContactListener { get; set; }

        public IContactFilter ContactFilter { get; set; }

        /// <summary>True inside Step, including its contact callbacks.</summary>
        public bool IsLocked { get; private set; }

        public int BodyCount => _bodies.Count;

        public Body CreateBody(BodyDef def)
        {
            var body = new Body(def, this);
            _bodies.Add(body);
            return body;
        }

        public void DestroyBody(Body body)
        {
            // Joints on the body are dropped without notice. Box2D calls its destruction
            // listener's SayGoodbye for each joint and fixture it destroys along with the body.
            _joints.RemoveAll(j => j._bodyA == body || j._bodyB == body);
            DestroyContacts(body, null);
            _bodies.Remove(body);
            for (Fixture f = body._fixtureList; f != null; f = f._next)
            {
                f._geometry = null;
            }
        }

        public Joint CreateJoint(JointDef def)
        {
            Joint joint = def.Create();
            _joints.Add(joint);
            return joint;
        }

        public void DestroyJoint(Joint joint)
        {
            _joints.Remove(joint);
        }

        /// <summary>
        /// No time-of-impact pass follows the discrete solve, so fast bodies can pass through thin
        /// shapes. Box2D runs continuous collision after the discrete step by default.
        /// </summary>
        public void Step(float dt, int velocityIterations, int positionIterations)
        {
            IsLocked = true;
            foreach (Body b in _bodies)
            {
                b.Synchronize();
            }
            UpdateContacts();
            if (dt > 0)
            {
                Solve(dt, velocityIterations, positionIterations);
            }
            foreach (Body b in _bodies)
            {
                b._force = Vector2.Zero;
                b._torque = 0;
            }
            IsLocked = false;
        }

        /// <summary>Ends the contacts of a body, or only those of one of its fixtures.</summary>
        internal void DestroyContacts(Body body, Fixture fixture)
        {
            foreach (Contact c in _contacts.ToArray())
            {
                if (fixture == null ? c._fixtureA._body == body || c._fixtureB._body == body
                                    : c._fixtureA == fixture || c._fixtureB == fixture)
                {
                    EndContact(c);
                }
            }
        }

        /// <summary>Starts contacts for pairs that now touch and ends those that no longer do.</summary>
        void UpdateContacts()
        {
            var existing = new Dictionary<(Fixture, Fixture), Contact>();
            foreach (Contact c in _contacts)
            {
                existing[(c._fixtureA, c._fixtureB)] = c;
                existing[(c._fixtureB, c._fixtureA)] = c;
            }
            var seen = new HashSet<Contact>();
            Body[] bodies = _bodies.ToArray();
            for (int i = 0; i < bodies.Length; i++)
            {
                for (int j = i + 1; j < bodies.Length; j++)
                {
                    if (!bodies[i].ShouldCollide(bodies[j]))
                    {
                        continue;
                    }
                    for (Fixture fa = bodies[i]._fixtureList; fa != null; fa = fa._next)
                    {
                        for (Fixture fb = bodies[j]._fixtureList; fb != null; fb = fb._next)
                        {
                            UpdatePair(fa, fb, existing, seen);
                        }
                    }
                }
            }
            foreach (Contact c in _contacts.ToArray())
            {
                if (!seen.Contains(c))
                {
                    EndContact(c);
                }
            }
        }

        void UpdatePair(Fixture fa, Fixture fb, Dictionary<(Fixture, Fixture), Contact> existing, HashSet<Contact> seen)
        {
            // A circle is always fixture B when the other shape is not a circle.
            if (fa._shape.ShapeType == ShapeType.Circle && fb._shape.ShapeType != ShapeType.Circle)
            {
                Fixture swap = fa;
                fa = fb;
                fb = swap;
            }
            // Fixtures made or destroyed by a callback during this step have no geometry.
            if (fa._geometry == null || fb._geometry == null || !fa._geometry.Overlaps(fb._geometry))
            {
                return;
            }
            Contact c;
            bool isNew = !existing.TryGetValue((fa, fb), out c);
            if (isNew)
            {
                if (ContactFilter != null && !ContactFilter.ShouldCollide(fa, fb))
                {
                    return;
                }
                c = new Contact(fa, fb);
            }
            c.Evaluate();
            if (c._manifold._pointCount == 0)
            {
                return;
            }
            if (c.IsSensor)
            {
                c._manifold = new Manifold();
            }
            seen.Add(c);
            if (isNew)
            {
                BeginContact(c);
            }
        }

        void BeginContact(Contact c)
        {
            c._touching = true;
            _contacts.Add(c);
            Link(c._nodeA, c._fixtureA._body);
            Link(c._nodeB, c._fixtureB._body);
            // Only BeginContact and EndContact reach the listener in this stub. Box2D also calls
            // PreSolve before each touching contact is solved and PostSolve with its impulses
            // afterwards.
            if (ContactListener != null)
            {
                ContactListener.BeginContact(c);
            }
        }

        void EndContact(Contact c)
        {
            if (!_contacts.Remove(c))
            {
                return;
            }
            Unlink(c._nodeA, c._fixtureA._body);
            Unlink(c._nodeB, c._fixtureB._body);
            if (ContactListener != null)
            {
                ContactListener.EndContact(c);
            }
            c._touching = false;
        }

        static void Link(ContactEdge edge, Body body)
        {
            edge.Prev = null;
            edge.Next = body._contactList;
            if (body._contactList != null)
            {
                body._contactList.Prev = edge;
            }
            body._contactList = edge;
        }

        static void Unlink(ContactEdge edge, Body body)
        {
            if (edge.Prev != null)
            {
                edge.Prev.Next = edge.Next;
            }
            else if (body != null && body._contactList == edge)
            {
                body._contactList = edge.Next;
            }
            if (edge.Next != null)
            {
                edge.Next.Prev = edge.Prev;
            }
        }

        /// <summary>Velocities, contact impulses, positions, then pushing overlaps and joints apart.</summary>
        void Solve(float dt, int velocityIterations, int positionIterations)
        {
            foreach (Body b in _bodies)
            {
                if (b._type != BodyType.Dynamic)
                {
                    continue;
                }
                b._linearVelocity += dt * (Gravity + b._invMass * b._force);
                b._angularVelocity += dt * b._invI * b._torque;
                b._linearVelocity *= MathHelper.Clamp(1 - dt * b._linearDamping, 0, 1);
                b._angularVelocity *= MathHelper.Clamp(1 - dt * b._angularDamping, 0, 1);
            }

            var solid = _contacts.FindAll(c => !c.IsSensor);
            // The constraints are rebuilt with zero accumulated impulses on every step. Box2D
            // warm-starts each manifold point from the impulses it kept from the previous step.
            var constraints = new List<ContactConstraint>();
            foreach (Contact c in solid)
            {
                constraints.Add(new ContactConstraint(c));
            }
            for (int i = 0; i < velocityIterations; i++)
            {
                foreach (Joint j in _joints)
                {
                    j.SolveVelocity();
                }
                foreach (ContactConstraint cc in constraints)
                {
                    cc.Solve();
                }
            }

            foreach (Body b in _bodies)
            {
                if (b._type == BodyType.Static)
                {
                    continue;
                }
                Vector2 translation = dt * b._linearVelocity;
                if (translation.LengthSquared() > MaxTranslation * MaxTranslation)
                {
                    b._linearVelocity *= MaxTranslation / translation.Length();
                }
                float rotation = dt * b._angularVelocity;
                if (Math.Abs(rotation) > MaxRotation)
                {
                    b._angularVelocity *= MaxRotation / Math.Abs(rotation);
                }
                Vector2 center = b.GetWorldCenter() + dt * b._linearVelocity;
                b._xf.Angle += dt * b._angularVelocity;
                b._xf.Position = center - Transform.Rotate(b._localCenter, b._xf.Angle);
            }

            // Every position iteration always runs. Box2D stops early once all contacts and joints
            // are within tolerance.
            for (int i = 0; i < positionIterations; i++)
            {
                foreach (Contact c in solid)
                {
                    PushApart(c);
                }
                foreach (Joint j in _joints)
                {
                    j.SolvePosition();
                }
            }
        }

        /// <summary>Moves the bodies of a contact out of each other, leaving the slop.</summary>
        static void PushApart(Contact c)
        {
            Body a = c._fixtureA._body, b = c._fixtureB._body;
            if (a._invMass + b._invMass == 0)
            {
                return;
            }
            c._fixtureA.Synchronize();
            c._fixtureB.Synchronize();
            Manifold m;
            Geometry.Collide(c._fixtureA._geometry, c._fixtureB._geometry, out m);
            for (int k = 0; k < m._pointCount; k++)
            {
                Vector2 point = k == 0 ? m.Point0 : m.Point1;
                float separation = k == 0 ? m.Separation0 : m.Separation1;
                float correction = MathHelper.Clamp(Baumgarte * (separation + Geometry.LinearSlop), -MaxCorrection, 0);
                Vector2 rA = point - a.GetWorldCenter(), rB = point - b.GetWorldCenter();
                MoveApart(a, b, -correction / InvMass(a, b, rA, rB, m.Normal) * m.Normal, rA, rB);
            }
        }

        /// <summary>Velocity of B's point at arm rB relative to A's point at arm rA.</summary>
        internal static Vector2 RelativeVelocity(Body a, Body b, Vector2 rA, Vector2 rB)
        {
            return b._linearVelocity + Geometry.Cross(b._angularVelocity, rB) -
                   a._linearVelocity - Geometry.Cross(a._angularVelocity, rA);
        }

        /// <summary>Inverse effective mass of the pair at the arms along a direction.</summary>
        internal static float InvMass(Body a, Body b, Vector2 rA, Vector2 rB, Vector2 dir)
        {
            float ra = Geometry.Cross(rA, dir), rb = Geometry.Cross(rB, dir);
            return a._invMass + b._invMass + a._invI * ra * ra + b._invI * rb * rb;
        }

        /// <summary>Applies impulse p to B and -p to A, at the arms.</summary>
        internal static void ApplyImpulse(Body a, Body b, Vector2 p, Vector2 rA, Vector2 rB)
        {
            a._linearVelocity -= a._invMass * p;
            a._angularVelocity -= a._invI * Geometry.Cross(rA, p);
            b._linearVelocity += b._invMass * p;
            b._angularVelocity += b._invI * Geometry.Cross(rB, p);
        }

        /// <summary>Moves B as a positional impulse p at its arm would, and A by -p.</summary>
        internal static void MoveApart(Body a, Body b, Vector2 p, Vector2 rA, Vector2 rB)
        {
            MoveBody(a, -p, rA);
            MoveBody(b, p, rB);
        }

        /// <summary>Moves a body as a positional impulse p at arm r would.</summary>
        static void MoveBody(Body body, Vector2 p, Vector2 r)
        {
            if (body._type != BodyType.Dynamic)
            {
                return;
            }
            Vector2 center = body.GetWorldCenter() + body._invMass * p;
            body._xf.Angle += body._invI * Geometry.Cross(r, p);
            body._xf.Position = center - Transform.Rotate(body._localCenter, body._xf.Angle);
            body.Synchronize();
        }

        /// <summary>Normal impulses (with restitution) and Coulomb friction for one contact.</summary>
        class ContactConstraint
        {
            readonly Body _a, _b;
            readonly Vector2 _normal, _tangent;
            readonly float _friction;
            readonly int _count;
            readonly Vector2[] _rA = new Vector2[2], _rB = new Vector2[2];
            readonly float[] _bias = new float[2], _normalImpulse = new float[2], _tangentImpulse = new float[2];

            public ContactConstraint(Contact c)
            {
                _a = c._fixtureA._body;
                _b = c._fixtureB._body;
                _normal = c._manifold.Normal;
                _tangent = new Vector2(_normal.Y, -_normal.X);
                _friction = (float)Math.Sqrt(c._fixtureA._friction * c._fixtureB._friction);
                float restitution = Math.Max(c._fixtureA._restitution, c._fixtureB._restitution);
                _count = c._manifold._pointCount;
                for (int k = 0; k < _count; k++)
                {
                    Vector2 point = k == 0 ? c._manifold.Point0 : c._manifold.Point1;
                    _rA[k] = point - _a.GetWorldCenter();
                    _rB[k] = point - _b.GetWorldCenter();
                    float vn = Vector2.Dot(_normal, RelativeVelocity(_a, _b, _rA[k], _rB[k]));
                    _bias[k] = vn < -VelocityThreshold ? -restitution * vn : 0;
                }
            }

            public void Solve()
            {
                // This stub solves manifold points one at a time. Box2D solves the normal impulses
                // of a two-point manifold together as a block.
                for (int k = 0; k < _count; k++)
                {
                    float kn = InvMass(_a, _b, _rA[k], _rB[k], _normal), kt = InvMass(_a, _b, _rA[k], _rB[k], _tangent);
                    if (kn == 0)
                    {
                        continue;
                    }
                    float maxFriction = _friction * _normalImpulse[k];
                    float lambda = -Vector2.Dot(_tangent, RelativeVelocity(_a, _b, _rA[k], _rB[k])) / kt;
                    float total = MathHelper.Clamp(_tangentImpulse[k] + lambda, -maxFriction, maxFriction);
                    ApplyImpulse(_a, _b, (total - _tangentImpulse[k]) * _tangent, _rA[k], _rB[k]);
                    _tangentImpulse[k] = total;

                    lambda = -(Vector2.Dot(_normal, RelativeVelocity(_a, _b, _rA[k], _rB[k])) - _bias[k]) / kn;
                    total = Math.Max(_normalImpulse[k] + lambda, 0);
                    ApplyImpulse(_a, _b, (total - _normalImpulse[k]) * _normal, _rA[k], _rB[k]);
                    _normalImpulse[k] = total;
                }
            }
        }
    }
}
