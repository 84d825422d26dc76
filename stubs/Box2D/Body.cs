// Stand-in for Box2D.XNA (the physics library the game was built on, served by no registry):
// bodies and fixtures, with only the members the game calls.
using System;
using Microsoft.Xna.Framework;

namespace Box2D.XNA
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic,
        // Older names some of the game's files still use.
        kStaticBody = Static,
        kDynamicBody = Dynamic,
    }

    public class BodyDef
    {
        public BodyType type;
        public Vector2 position;
        public object userData;
        public bool fixedRotation;
        public bool bullet;
        public float linearDamping;
        public float angularDamping;
    }

    /// <summary>Collision filter bits; the game only copies them.</summary>
    public struct Filter
    {
    }

    public class FixtureDef
    {
        public Shape shape;
        public object userData;
        public float friction = 0.2f;
        public float restitution;
        public float density;
        public bool isSensor;
        /// <summary>
        /// In this stub the fixture constructor never copies the filter, so it has no effect. In
        /// Box2D, the filter's category, mask and group bits decide which fixtures may collide.
        /// </summary>
        public Filter filter;
    }

    public class Fixture
    {
        internal Body _body;
        internal Fixture _next;
        internal Shape _shape;
        internal float _density, _friction, _restitution;
        internal bool _isSensor;
        internal Geometry _geometry;
        object _userData;

        internal Fixture(Body body, FixtureDef def)
        {
            _body = body;
            _shape = def.shape.Clone();
            _density = def.density;
            _friction = def.friction;
            _restitution = def.restitution;
            _isSensor = def.isSensor;
            _userData = def.userData;
        }

        public Body GetBody() => _body;

        public Fixture GetNext() => _next;

        public Shape GetShape() => _shape;

        public bool IsSensor() => _isSensor;

        public object GetUserData() => _userData;

        public void SetUserData(object data)
        {
            _userData = data;
        }

        internal void Synchronize()
        {
            _geometry = _shape.ToWorld(ref _body._xf);
        }
    }

    public class Body
    {
        internal World _world;
        internal BodyType _type;
        internal Transform _xf;
        internal Vector2 _localCenter;
        internal Vector2 _linearVelocity, _force;
        internal float _angularVelocity, _torque;
        internal float _mass, _invMass, _I, _invI;
        internal float _linearDamping, _angularDamping;
        internal bool _fixedRotation;
        internal Fixture _fixtureList;
        internal ContactEdge _contactList;
        object _userData;

        /// <summary>
        /// This stub ignores def.bullet; Box2D uses it to mark the body for continuous collision.
        /// </summary>
        internal Body(BodyDef def, World world)
        {
            _world = world;
            _type = def.type;
            _xf.Set(def.position, 0);
            _userData = def.userData;
            _fixedRotation = def.fixedRotation;
            _linearDamping = def.linearDamping;
            _angularDamping = def.angularDamping;
            ResetMassData();
        }

        public Vector2 Position
        {
            get { return _xf.Position; }
            set { _xf.Position = value; }
        }

        public float Rotation
        {
            get { return _xf.Angle; }
            set { _xf.Angle = value; }
        }

        public World GetWorld() => _world;

        public object GetUserData() => _userData;

        public void SetUserData(object data)
        {
            _userData = data;
        }

        public Vector2 GetLinearVelocity() => _linearVelocity;

        public void SetLinearVelocity(Vector2 v)
        {
            if (_type != BodyType.Static)
            {
                _linearVelocity = v;
            }
        }

        public void SetAngularVelocity(float w)
        {
            if (_type != BodyType.Static)
            {
                _angularVelocity = w;
            }
        }

        public float GetAngularVelocity() => _angularVelocity;

        public void SetLinearDamping(float damping)
        {
            _linearDamping = damping;
        }

        public void SetFixedRotation(bool flag)
        {
            _fixedRotation = flag;
            ResetMassData();
        }

        /// <summary>Continuous collision is not simulated; fast bodies are only limited per step.</summary>
        public void SetBullet(bool flag)
        {
        }

        public Vector2 GetWorldCenter() => _xf.Apply(_localCenter);

        public Vector2 GetLocalCenter() => _localCenter;

        public Vector2 GetWorldPoint(Vector2 localPoint) => _xf.Apply(localPoint);

        internal Vector2 GetLocalPoint(Vector2 worldPoint) => _xf.ApplyInverse(worldPoint);

        public void ApplyForce(Vector2 force, Vector2 point)
        {
            if (_type == BodyType.Dynamic)
            {
                _force += force;
                _torque += Geometry.Cross(point - GetWorldCenter(), force);
            }
        }

        public void ApplyLinearImpulse(Vector2 impulse, Vector2 point)
        {
            if (_type == BodyType.Dynamic)
            {
                _linearVelocity += _invMass * impulse;
                _angularVelocity += _invI * Geometry.Cross(point - GetWorldCenter(), impulse);
            }
        }

        public float GetMass() => _mass;

        /// <summary>Rotational inertia about the body origin.</summary>
        public float GetInertia() => _I + _mass * _localCenter.LengthSquared();

        public void GetMassData(out MassData data)
        {
            data = new MassData { mass = _mass, I = GetInertia() };
        }

        /// <summary>Overrides the mass and the inertia (about the origin) worked out from the fixtures.</summary>
        public void SetMassData(ref MassData data)
        {
            if (_type != BodyType.Dynamic)
            {
                return;
            }
            _mass = data.mass > 0 ? data.mass : 1;
            _invMass = 1 / _mass;
            _I = 0;
            _invI = 0;
            if (data.I > 0 && !_fixedRotation)
            {
                _I = data.I - _mass * _localCenter.LengthSquared();
                _invI = _I > 0 ? 1 / _I : 0;
            }
        }

        public Fixture CreateFixture(FixtureDef def)
        {
            var fixture = new Fixture(this, def);
            fixture._next = _fixtureList;
            _fixtureList = fixture;
            if (fixture._density > 0)
            {
                ResetMassData();
            }
            return fixture;
        }

        public void DestroyFixture(Fixture fixture)
        {
            _world.DestroyContacts(this, fixture);
            if (_fixtureList == fixture)
            {
                _fixtureList = fixture._next;
            }
            else
            {
                Fixture f = _fixtureList;
                while (f != null && f._next != fixture)
                {
                    f = f._next;
                }
                if (f != null)
                {
                    f._next = fixture._next;
                }
            }
            fixture._geometry = null;
            ResetMassData();
        }

        public Fixture GetFixtureList() => _fixtureList;

        public ContactEdge GetContactList() => _contactList;

        /// <summary>Mass, centre and inertia from the fixtures' shapes and densities (dynamic bodies only).</summary>
        internal void ResetMassData()
        {
            _mass = _invMass = _I = _invI = 0;
            _localCenter = Vector2.Zero;
            if (_type != BodyType.Dynamic)
            {
                return;
            }
            Vector2 center = Vector2.Zero;
            float inertia = 0;
            for (Fixture f = _fixtureList; f != null; f = f._next)
            {
                if (f._density == 0)
                {
                    continue;
                }
                float m, i;
                Vector2 c;
                f._shape.ComputeMass(f._density, out m, out c, out i);
                _mass += m;
                center += m * c;
                inertia += i;
            }
            if (_mass > 0)
            {
                _localCenter = center / _mass;
                _I = inertia - _mass * _localCenter.LengthSquared();
            }
            else
            {
                _mass = 1;
            }
            _invMass = 1 / _mass;
            if (_I > 0 && !_fixedRotation)
            {
                _invI = 1 / _I;
            }
            else
            {
                _I = 0;
            }
        }

        internal void Synchronize()
        {
            for (Fixture f = _fixtureList; f != null; f = f._next)
            {
                f.Synchronize();
            }
        }

        /// <summary>Box2D's rule: a contact needs a dynamic body, and joints without collideConnected forbid one.</summary>
        internal bool ShouldCollide(Body other)
        {
            if (_type != BodyType.Dynamic && other._type != BodyType.Dynamic)
            {
                return false;
            }
            foreach (Joint j in _world._joints)
            {
                if (!j._collideConnected && (j._bodyA == this && j._bodyB == other || j._bodyA == other && j._bodyB == this))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
