/*
 * Builds and maintains a physics body in the shared gameplay world, made of two snow circles: a
 * body circle at the origin and a legs circle offset along y by the legs radius. LoadContent
 * creates the body and subscribes to the world's contact events. Those events fill three contact
 * lists (all, legs, body), which the contact properties read. Shape changes are requested with
 * SwitchFixturesTo or ClearToCirleOnNextUpdate and applied later by UpdateFixtures. UpdateFixtures
 * swaps the fixtures and calls NotifyFixturesChanged, which recomputes radius and centre and
 * raises FixturesChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.XNA;
using Microsoft.Xna.Framework;
using Chicken.Materials;
using Chicken.Extensions;
using Chicken.Obstacles;

namespace Chicken.Player
{
    public class Snowman
    {
        public Body Body;

        Fixture _bodyFixture;
        Fixture _legsFixture;
        float _bodyDefaultRadius;
        float _legsDefaultRadius;
        float _radius;
        float _radiusFromGeometricalCenter;


        /// <summary>
        /// _contacts holds every non-sensor contact touching this body. The two lists below hold
        /// the subsets that touch the legs fixture or the body fixture.
        /// </summary>
        List<Contact> _contacts = new List<Contact>();
        List<Contact> _legsContacts = new List<Contact>();
        List<Contact> _bodyContacts = new List<Contact>();

        /// <summary>
        /// _oldScale is the scale the current shapes were built at. This lets the Scale setter
        /// scale by the ratio of new to old instead of rebuilding from defaults.
        /// </summary>
        float _oldScale = 1.0f;
        float _scale = 1.0f;

        public Snowman(float bodyRadius, float legsRadius)
        {
            _bodyDefaultRadius = bodyRadius;
            _legsDefaultRadius = legsRadius;
        }

        public delegate void FixturesChangedHandler(Snowman snowman, object responsibleForChange);

        public event FixturesChangedHandler FixturesChanged;

        /// <summary>
        /// Starts from the snow material's fixture settings, then forces density 1 and a circle of
        /// the given radius centred at pos in body-local coordinates.
        /// </summary>
        public FixtureDef CircleFixture(float radius, Vector2 pos)
        {
            
            var fixtureDef = Chicken.Materials.Material.Snow.GetFixture();
            fixtureDef.density = 1;
            fixtureDef.shape = new CircleShape { _radius = radius, _p = pos };

            return fixtureDef;
        }

        /// <summary>
        /// Creates a dynamic, non-rotating bullet body (continuous collision in Box2D) with no
        /// fixtures yet. Its user data is this snowman.
        /// </summary>
        public Body CreateBody(float radius)
        {
            var bodyDef = new BodyDef();
            bodyDef.type = BodyType.Dynamic;
            bodyDef.fixedRotation = true;
            bodyDef.userData = this;

            var body = GameComponents.Instance.GameplayScreen.World.CreateBody(bodyDef);

            body.SetBullet(true);

            return body;
        }
        //založí tělo hrdiny/panáka
        public Body CreateSnowmanBody()
        {
            Body = CreateBody(_bodyDefaultRadius);
            
            // Radius and centre are read from the body only after both circles are attached.
            CreateCircleFixtures();
            _radius = Body.ComputeRadius(); ;
            _radiusFromGeometricalCenter = Body.ComputeRadiusFromCenterOfMass();
            GeometricalCenter = Body.ComputeGeometricalCenter();

            return Body;
        }

        public void CreateCircleFixtures()
        {
            // Multiplying by Scale builds the circles at the current scale. For example, body
            // radius 0.5 at Scale 2 gives 1.0, and the legs circle is centred at (0,
            // legsRadius*2).
            _bodyFixture = Body.CreateFixture(CircleFixture(_bodyDefaultRadius * Scale, Vector2.Zero));
            _legsFixture = Body.CreateFixture(CircleFixture(_legsDefaultRadius * Scale, new Vector2(0, _legsDefaultRadius * Scale)));
        }

        //nahraje vše potřebné
        public void LoadContent()
        {
            CreateSnowmanBody();

            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent += new ContactEventHandler(BeginContactHandler);
            GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent += new ContactEventHandler(EndContactHandler);

            Body.Position = new Vector2(7.2f, 0);
        }

        #region Contacts Management

        private void BeginContactHandler(Contact c)
        {
            // Ignore sensor contacts and contacts not involving this body
            if (c.IsSensorContact() || !c.InvolvesBody(Body)) { return; }

            _contacts.Add(c);

            // The legs and body checks run independently of each other, after the contact has
            // already gone into the overall list.
            if (c.InvolvesFixture(_legsFixture))
            {
                _legsContacts.Add(c);
            }

            if (c.InvolvesFixture(_bodyFixture))
            {
                _bodyContacts.Add(c);
            }
        }

        private void EndContactHandler(Contact c)
        {
            // Ignore sensor contacts and contacts not involving this body
            if (c.IsSensorContact() || !c.InvolvesBody(Body)) { return; }

            // List.Remove drops only the first equal entry and does nothing if the contact is
            // absent.
            _contacts.Remove(c);

            if (c.InvolvesFixture(_legsFixture))
            {
                _legsContacts.Remove(c);
            }

            if (c.InvolvesFixture(_bodyFixture))
            {
                _bodyContacts.Remove(c);
            }
        }

        public List<Contact> BodyContacts
        {
            get { return _bodyContacts; }
            set { _bodyContacts = value; }
        }

        public List<Contact> LegsContacts
        {
            get { return _legsContacts; }
            set { _legsContacts = value; }
        }

        public IEnumerable<Contact> AllContacts()
        {
            return _contacts;
        }

        /// <summary>
        /// Sums the normals of all current contacts and returns zero when there are none. For
        /// example, normals (0,1) and (1,0) give (1,1), which is not a unit vector.
        /// </summary>
        public Vector2 ContactsNormal()
        {
            var contacts = AllContacts();
            if (contacts.FirstOrDefault() == null)
            {
                return Vector2.Zero;
            }
            
            return contacts.Select(c => c.Normal()).Aggregate((v1, v2) => { return v1 + v2; });
        }

        public bool IsAnyContact
        {
            get { return _contacts.Count > 0; }
        }

        public bool IsLegsContact
        {
            get { return _legsContacts.Count > 0; }
        }

        public bool IsBodyContact
        {
            get { return _bodyContacts.Count > 0; }
        }

        #endregion

        #region Radius and COM calculation

        public float BodyDefaultRadius
        {
            get { return _bodyDefaultRadius; }
            set { _bodyDefaultRadius = value; }
        }

        public float Radius
        {
            get { return _radius; }
        }

        public Vector2 LocalCenterOfMass
        {
            get { return Body.GetLocalCenter(); }
        }

        public Vector2 GeometricalCenter { get; protected set; }

        public float RadiusFromGeometricCenter
        {
            get { return _radiusFromGeometricalCenter; }
        }

        public float RadiusToDefaultRadiusRatio
        {
            // Compares the current radius to the unscaled default. For example, Radius 1.0 with
            // default 0.5 gives 2.
            get { return Radius / BodyDefaultRadius; }
        }


        /// <summary>
        /// The geometric centre is recomputed first because the default radius-from-centre is
        /// measured from it. Callers can pass precomputed values to skip either computation.
        /// </summary>
        public void NotifyFixturesChanged(object responsibleForChange, float? newRadius = null, float? newRadiusFromCenterOfMass = null)
        {
            GeometricalCenter = Body.ComputeGeometricalCenter();

            _radius = newRadius.HasValue ? newRadius.Value : Body.ComputeRadius();
            _radiusFromGeometricalCenter = newRadiusFromCenterOfMass.HasValue ? newRadiusFromCenterOfMass.Value : Body.ComputeRadiusFromCenter(GeometricalCenter);

            if (FixturesChanged != null)
            {
                FixturesChanged(this, responsibleForChange);
            }
        }

        #endregion

        public float Scale
        {
            get { return _scale; }
            set 
            {
                // An unchanged value returns early, so the shapes are not rescaled and no
                // notification is raised.
                if (value == _scale) { return; }

                _scale = value; 

                for(var f = Body.GetFixtureList(); f != null; f = f.GetNext())
                {
                    // Each shape is scaled by the ratio to the previous scale, so going from 2 to
                    // 3 scales by 1.5. Shapes therefore stay at their default size times Scale.
                    f.GetShape().ScaleShapeInPlace(value / _oldScale);
                }

                NotifyFixturesChanged(this);

                // _oldScale is updated only after rescaling and notifying, so the next change's
                // ratio starts from this scale.
                _oldScale = _scale;
            }
        }

        /// <summary>
        /// Sets friction 100 and restitution 0.1 on each caller-supplied definition. When Scale
        /// differs from 1 by more than 0.1, the definition is cloned and the clone's shape is
        /// scaled, leaving the caller's shape unscaled. At Scale 1.05 the shapes are attached
        /// unscaled. Each fixture's user data is the definition's tag.
        /// </summary>
        void AttachFixtures(List<TaggedFixtureDef> fixtures)
        {
            foreach (var tagFixtureDef in fixtures)
            {
                tagFixtureDef.FixtureDef.friction = 100f;
                tagFixtureDef.FixtureDef.restitution = 0.1f;

                var fixtureDef = tagFixtureDef.FixtureDef;
                if (Math.Abs(Scale - 1.0f) > 0.1f)
                {
                    fixtureDef = tagFixtureDef.FixtureDef.Clone();
                    fixtureDef.shape.ScaleShapeInPlace(Scale);
                }

                var fixture = Body.CreateFixture(fixtureDef);
                fixture.SetUserData(tagFixtureDef.Tag);

            }
            NotifyFixturesChanged(responsibleForChange);
        }
        
        /// <summary>
        /// The contact lists are emptied in every case. Fixtures are destroyed only when the world
        /// is not locked, because Box2D forbids destroying fixtures during a step. In that locked
        /// case it returns false and leaves the fixtures in place.
        /// </summary>
        public bool ClearFixtures()
        {
            _contacts.Clear();
            _legsContacts.Clear();
            _bodyContacts.Clear();

            if (Body.GetWorld().IsLocked)
            {
                return false;
            }

            for (var f = Body.GetFixtureList(); f != null;)
            {
                // The next fixture is fetched before the current one is destroyed, so the walk
                // does not follow a link from a destroyed fixture.
                var oldFixture = f;
                f = f.GetNext();
                Body.DestroyFixture(oldFixture);
            }

            return true;
        }

        /// <summary>
        /// Restores the default two circles and pins rotation, angle and spin to zero. It returns
        /// false and changes no fixtures when the world is locked.
        /// </summary>
        bool ClearFixturesAndRecreate()
        {
            bool res = ClearFixtures();
            if (!res)
            {
                return false;
            }

            CreateCircleFixtures();
            NotifyFixturesChanged(responsibleForChange);

            Body.SetFixedRotation(true);
            Body.Rotation = 0;
            Body.SetAngularVelocity(0);

            return true;
        }

        /// <summary>
        /// The pending switch is stored here by SwitchFixturesTo and consumed by UpdateFixtures.
        /// </summary>
        List<TaggedFixtureDef> _nextFixtures;
        MassData _nextMassData;
        bool _nextFixedRotation;

        /// <summary>
        /// Each request sets one of these flags and clears the other, so only the latest request is
        /// applied.
        /// </summary>
        bool needToClearFixtures;
        bool needToSwitchFixtures;
        object responsibleForChange;

        /// <summary>
        /// Only records the request. The body is untouched until UpdateFixtures runs.
        /// </summary>
        public void SwitchFixturesTo(List<TaggedFixtureDef> fixtures, object responsible, ref MassData massData, bool fixedRotation)
        {
            _nextMassData = massData;
            _nextFixedRotation = fixedRotation;

            needToClearFixtures = false;
            needToSwitchFixtures = true;
            _nextFixtures = fixtures;

            this.responsibleForChange = responsible;
        }

        public void ClearToCirleOnNextUpdate(object responsible)
        {
            needToClearFixtures = true;
            needToSwitchFixtures = false; 
            _nextFixtures = null;

            this.responsibleForChange = responsible;
        }

        /// <summary>
        /// A clear request stays pending until ClearFixturesAndRecreate succeeds. A switch sets
        /// rotation first, then attaches the fixtures, and applies the stored mass data last, so it
        /// overrides the mass Box2D computes from the new fixtures.
        /// </summary>
        public void UpdateFixtures()
        {
            if (needToClearFixtures)
            {
                if (ClearFixturesAndRecreate())
                {
                    needToClearFixtures = false;
                }
            }
            else if (needToSwitchFixtures &&
                _nextFixtures != null)
            {
                ClearFixtures();
                Body.SetFixedRotation(_nextFixedRotation);
                AttachFixtures(_nextFixtures);
                Body.SetMassData(ref _nextMassData);

                _nextFixtures = null;
                needToSwitchFixtures = false;
            }
        }
    }

}
