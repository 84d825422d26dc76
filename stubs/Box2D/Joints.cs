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

        internal override Joint Create()
        {
            return new RevoluteJoint(this);
        }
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

        internal override Joint Create()
        {
            return new MaxDistanceJoint(this);
        }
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

        public Vector2 GetAnchorA()
        {
            return _bodyA.GetWorldPoint(_localAnchorA);
        }

        public Vector2 GetAnchorB()
        {
            return _bodyB.GetWorldPoint(_localAnchorB);
        }

        /// <summary>The anchors' offsets from the bodies' centres of mass, in world axes.</summary>
        protected void Arms(out Vector2 rA, out Vector2 rB)
        {
            rA = Transform.Rotate(_localAnchorA - _bodyA._localCenter, _bodyA._xf.Angle);
            rB = Transform.Rotate(_localAnchorB - _bodyB._localCenter, _bodyB._xf.Angle);
        }

        /// <summary>Applies an impulse to B and its opposite to A, at the arms.</summary>
        protected void Apply(Vector2 p, Vector2 rA, Vector2 rB)
        {
            _bodyA._linearVelocity -= _bodyA._invMass * p;
            _bodyA._angularVelocity -= _bodyA._invI * Geometry.Cross(rA, p);
            _bodyB._linearVelocity += _bodyB._invMass * p;
            _bodyB._angularVelocity += _bodyB._invI * Geometry.Cross(rB, p);
        }

        /// <summary>Moves B by p and A by -p, at the arms.</summary>
        protected void Shift(Vector2 p, Vector2 rA, Vector2 rB)
        {
            World.MoveBody(_bodyA, -p, rA);
            World.MoveBody(_bodyB, p, rB);
        }

        /// <summary>Effective mass of the pair at the arms along a direction.</summary>
        protected float InvMass(Vector2 n, Vector2 rA, Vector2 rB)
        {
            float ra = Geometry.Cross(rA, n), rb = Geometry.Cross(rB, n);
            return _bodyA._invMass + _bodyB._invMass + _bodyA._invI * ra * ra + _bodyB._invI * rb * rb;
        }

        internal abstract void SolveVelocity();

        internal abstract void SolvePosition();
    }

    public class RevoluteJoint : Joint
    {
        internal RevoluteJoint(RevoluteJointDef def) : base(def)
        {
        }

        internal override void SolveVelocity()
        {
            Vector2 rA, rB;
            Arms(out rA, out rB);
            Vector2 cdot = _bodyB._linearVelocity + Geometry.Cross(_bodyB._angularVelocity, rB) -
                           _bodyA._linearVelocity - Geometry.Cross(_bodyA._angularVelocity, rA);
            Apply(-Solve(cdot, rA, rB), rA, rB);
        }

        internal override void SolvePosition()
        {
            Vector2 rA, rB;
            Arms(out rA, out rB);
            Vector2 c = GetAnchorB() - GetAnchorA();
            Shift(-Solve(c, rA, rB), rA, rB);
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
            float k = InvMass(u, rA, rB);
            float vn = Vector2.Dot(u, _bodyB._linearVelocity + Geometry.Cross(_bodyB._angularVelocity, rB) -
                                      _bodyA._linearVelocity - Geometry.Cross(_bodyA._angularVelocity, rA));
            if (vn > 0 && k > 0)
            {
                Apply(-vn / k * u, rA, rB);
            }
        }

        internal override void SolvePosition()
        {
            Vector2 rA, rB, u;
            float length = Stretch(out rA, out rB, out u);
            float k = InvMass(u, rA, rB);
            if (length > _maxLength && k > 0)
            {
                Shift(-(length - _maxLength) / k * u, rA, rB);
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
