// Stand-in for Box2D.XNA (the physics library the game was built on, served by no registry):
// the revolute and max-distance joints the game creates, with only the members it calls.
using System;
using Microsoft.Xna.Framework;

namespace Box2D.XNA
{
    public abstract class JointDef
    {
        public Body bodyA;
        public Body bodyB;
        public bool collideConnected;
        public object userData;
        public Vector2 localAnchorA;
        public Vector2 localAnchorB;

        internal abstract Joint Create();
    }

    /// <summary>Pins a point of body B to a point of body A; the angle limit is not simulated.</summary>
    public class RevoluteJointDef : JointDef
    {
        public float lowerAngle;
        public float upperAngle;
        public bool enableLimit;

        public void Initialize(Body a, Body b, Vector2 anchor)
        {
            bodyA = a;
            bodyB = b;
            localAnchorA = a.GetLocalPoint(anchor);
            localAnchorB = b.GetLocalPoint(anchor);
        }

        internal override Joint Create() => new RevoluteJoint(this);
    }

    /// <summary>A rope: the anchor points stay within the length; the spring settings are not simulated.</summary>
    public class MaxDistanceJointDef : JointDef
    {
        public float maxLength;
        public float frequencyHz;
        public float dampingRatio;

        public void Initialize(Body a, Body b, Vector2 anchorA, Vector2 anchorB, float length)
        {
            bodyA = a;
            bodyB = b;
            localAnchorA = a.GetLocalPoint(anchorA);
            localAnchorB = b.GetLocalPoint(anchorB);
            maxLength = length;
        }

        internal override Joint Create() => new MaxDistanceJoint(this);
    }

    public abstract class Joint
    {
        internal Body _bodyA, _bodyB;
        internal bool _collideConnected;
        internal Vector2 _localAnchorA, _localAnchorB;

        protected Joint(JointDef def)
        {
            _bodyA = def.bodyA;
            _bodyB = def.bodyB;
            _collideConnected = def.collideConnected;
            _localAnchorA = def.localAnchorA;
            _localAnchorB = def.localAnchorB;
        }

        public Vector2 GetAnchorA() => _bodyA.GetWorldPoint(_localAnchorA);

        public Vector2 GetAnchorB() => _bodyB.GetWorldPoint(_localAnchorB);

        /// <summary>The anchors' offsets from the bodies' centres of mass, in world axes.</summary>
        protected void Arms(out Vector2 rA, out Vector2 rB)
        {
            rA = Transform.Rotate(_localAnchorA - _bodyA._localCenter, _bodyA._xf.Angle);
            rB = Transform.Rotate(_localAnchorB - _bodyB._localCenter, _bodyB._xf.Angle);
        }

        internal abstract void SolveVelocity();

        internal abstract void SolvePosition();
    }

    internal class RevoluteJoint : Joint
    {
        internal RevoluteJoint(RevoluteJointDef def) : base(def)
        {
        }

        /// <summary>
        /// Each call removes the whole relative anchor velocity at once and carries no impulse
        /// between steps. Box2D's revolute joint accumulates its impulse and warm-starts from the
        /// previous step's.
        /// </summary>
        internal override void SolveVelocity()
        {
            Vector2 rA, rB;
            Arms(out rA, out rB);
            Vector2 cdot = World.RelativeVelocity(_bodyA, _bodyB, rA, rB);
            World.ApplyImpulse(_bodyA, _bodyB, -Solve(cdot, rA, rB), rA, rB);
        }

        internal override void SolvePosition()
        {
            Vector2 rA, rB;
            Arms(out rA, out rB);
            Vector2 c = GetAnchorB() - GetAnchorA();
            World.MoveApart(_bodyA, _bodyB, -Solve(c, rA, rB), rA, rB);
        }

        /// <summary>Solves K x = v for the point constraint's 2x2 mass matrix K.</summary>
        Vector2 Solve(Vector2 v, Vector2 rA, Vector2 rB)
        {
            float mA = _bodyA._invMass, mB = _bodyB._invMass, iA = _bodyA._invI, iB = _bodyB._invI;
            float k11 = mA + mB + iA * rA.Y * rA.Y + iB * rB.Y * rB.Y;
            float k12 = -iA * rA.X * rA.Y - iB * rB.X * rB.Y;
            float k22 = mA + mB + iA * rA.X * rA.X + iB * rB.X * rB.X;
            float det = k11 * k22 - k12 * k12;
            if (det == 0)
            {
                return Vector2.Zero;
            }
            return new Vector2(k22 * v.X - k12 * v.Y, k11 * v.Y - k12 * v.X) / det;
        }
    }

    public class MaxDistanceJoint : Joint
    {
        float _maxLength;

        internal MaxDistanceJoint(MaxDistanceJointDef def) : base(def)
        {
            _maxLength = def.maxLength;
        }

        internal override void SolveVelocity()
        {
            Vector2 rA, rB, u;
            float length = Stretch(out rA, out rB, out u);
            if (length < _maxLength)
            {
                return;
            }
            float k = World.InvMass(_bodyA, _bodyB, rA, rB, u);
            float vn = Vector2.Dot(u, World.RelativeVelocity(_bodyA, _bodyB, rA, rB));
            if (vn > 0 && k > 0)
            {
                World.ApplyImpulse(_bodyA, _bodyB, -vn / k * u, rA, rB);
            }
        }

        internal override void SolvePosition()
        {
            Vector2 rA, rB, u;
            float length = Stretch(out rA, out rB, out u);
            float k = World.InvMass(_bodyA, _bodyB, rA, rB, u);
            if (length > _maxLength && k > 0)
            {
                World.MoveApart(_bodyA, _bodyB, -(length - _maxLength) / k * u, rA, rB);
            }
        }

        float Stretch(out Vector2 rA, out Vector2 rB, out Vector2 u)
        {
            Arms(out rA, out rB);
            Vector2 d = GetAnchorB() - GetAnchorA();
            float length = d.Length();
            u = length > 1e-6f ? d / length : Vector2.Zero;
            return length;
        }
    }
}
