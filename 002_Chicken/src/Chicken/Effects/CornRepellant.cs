/*
 * Pushes corn collectibles out of a circular sensor area and lets them drift back once the area
 * moves away. CreateSensor builds a kinematic body with one circular sensor fixture, and
 * StartRepelling subscribes to the gameplay contact listener. When a corn's body touches the
 * sensor, the corn is wrapped in a ShieldedCorn that remembers where it started. Each Update
 * slides every tracked corn along the sensor's rim toward that starting point, or back to it when
 * it is outside the rim, and Draw renders the tracked corns. A corn leaves tracking when it raises
 * IsBeingRemoved, and StopRepelling unsubscribes, queues the body for removal and forgets all
 * corns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.XNA;
using Chicken.Collectibles;
using Chicken.Extensions;
using Microsoft.Xna.Framework;

namespace Chicken.Effects
{
    class CornRepellant
    {
        public bool HasBody { get { return _cornSensor != null; } }
        /// <summary>
        /// Kept in step with _cornToShield: the list drives Update and Draw, and the dictionary
        /// finds a corn's wrapper and stops a corn from being wrapped twice.
        /// </summary>
        private List<ShieldedCorn> _corns=new List<ShieldedCorn>();
        Dictionary<InLevelCollectible, ShieldedCorn> _cornToShield=new Dictionary<InLevelCollectible, ShieldedCorn>();
        private Body _cornSensor;
        private InLevelCollectible.IsBeingRemovedHandler _cornBeingRemovedHandler;
        private float _radius;

        public CornRepellant()
        {
            // One delegate instance is stored so the same handler is added in StartAvoidingCorn
            // and removed in CornIsBeingRemoved.
            _cornBeingRemovedHandler = CornIsBeingRemoved;
        }

        public void StartRepelling()
        {
            GameComponents components = GameComponents.Instance;
            components.GameplayScreen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;
        }

        /// <summary>
        /// Must run before Position, Radius or ResizeSensor are used, since they all read the body
        /// or the radius set up here; the body's user data points back at this repellant.
        /// </summary>
        public void CreateSensor(float radius)
        {
            var cornMotor = new BodyDef();

            cornMotor.type = BodyType.Kinematic;
            cornMotor.userData = this;
            GameComponents components = GameComponents.Instance;
            _cornSensor = components.GameplayScreen.World.CreateBody(cornMotor);
            CreateSensorFixture(radius);
        }

        public void ResizeSensor(float radius)
        {
            // Drops the first fixture and adds a new one; CreateSensorFixture is the only place
            // here that adds fixtures, so this swaps the single circle.
            _cornSensor.DestroyFixture(_cornSensor.GetFixtureList());
            CreateSensorFixture(radius);
        }

        private void CreateSensorFixture(float radius)
        {
            // Stored so ShieldedCorn.Update compares distances against the current radius.
            _radius = radius;

            FixtureDef fixtureDefinition = new FixtureDef();
            CircleShape s = new CircleShape();
            s._radius = radius;
            // A sensor reports contacts without pushing the corn physically; the movement is done
            // by ShieldedCorn instead.
            fixtureDefinition.isSensor = true;
            fixtureDefinition.shape = s;
            _cornSensor.CreateFixture(fixtureDefinition);
        }

        public Vector2 Position
        {
            get{ return _cornSensor.Position;}
            set{_cornSensor.Position=value;}   
        }

        public float Radius
        {
            get{return _radius;}
        }


        void ContactListener_BeginContactEvent(Contact c)
        {
            // These hold bodies, not fixtures, so they can be compared with the sensor body
            // directly; whichever side is the sensor, the other side is passed on.
            var fixtureA = c.GetFixtureA().GetBody();
            var fixtureB = c.GetFixtureB().GetBody();

            if (fixtureA == _cornSensor)
            {
                HitCornSensor(fixtureB);
            }
            else if (fixtureB == _cornSensor)
            {
                HitCornSensor(fixtureA);
            }
        }

        private void HitCornSensor(Body other)
        {
            // Only bodies whose user data is an InLevelCollectible named Corn are tracked;
            // anything else touching the sensor is ignored.
            var collectible = other.GetUserData() as InLevelCollectible;
            if (collectible == null)
                return;

            if (collectible.Collectible.Name == ECollectible.Corn)
                StartAvoidingCorn(collectible);

        }

        private void StartAvoidingCorn(InLevelCollectible corn)
        {
            if (_cornToShield.ContainsKey(corn) == false)
            {
                var sc= new ShieldedCorn(this, corn);
                _cornToShield.Add(corn,sc);
                _corns.Add(sc);
                corn.IsBeingRemoved += _cornBeingRemovedHandler;
            }
        }

        private void CornIsBeingRemoved(InLevelCollectible coll, bool gotHit)
        {
            // Unsubscribes before the lookup, so the handler is detached even for a corn no longer
            // in the dictionary.
            coll.IsBeingRemoved -= _cornBeingRemovedHandler;
            
            if( _cornToShield.ContainsKey(coll) )
            {
                _corns.Remove(_cornToShield[coll]);
                _cornToShield.Remove(coll);
            }
        }

        public void Update(GameTime time)
        {
            foreach (var shieldedCorn in _corns)
            {
                shieldedCorn.Update(time);
            }
        }

        public void Draw(GameTime time)
        {
            foreach (var shieldedCorn in _corns)
            {
                shieldedCorn.Draw(time);
            }
        }

        public void StopRepelling()
        {
            // Queues the body on the screen's removal list rather than destroying it here, then
            // nulls it so HasBody turns false.
            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent -= ContactListener_BeginContactEvent;

            var bodiesToBeRemoved = GameComponents.Instance.GameplayScreen.BodiesToBeRemoved;
            if (_cornSensor != null)
            {
                bodiesToBeRemoved.Add(_cornSensor);
            }

            _corns.Clear();
            _cornToShield.Clear();
            _cornSensor = null;
        }

        /// <summary>
        /// Wraps one tracked corn together with the position it had when first touched, which is
        /// where it is steered back to.
        /// </summary>
        private class ShieldedCorn
        {
            private const float RadiansPerSecond = 1.0f;
            private const float ReturnSpeed = 4f;
            private Vector2 OriginalPosition;
            private InLevelCollectible Corn;
            private CornRepellant _repellant;
            public ShieldedCorn(CornRepellant repellant, InLevelCollectible corn)
            {
                _repellant = repellant;
                Corn = corn;
                OriginalPosition = corn.Position;
            }

            private float GetCurrentRotation(Vector2 sensorPosition)
            {
                var diff = Corn.Position - sensorPosition;
                float angle = (float)Math.Atan2(diff.Y,diff.X);
                return angle;
            }

            public void Update(GameTime time)
            {
                var senserPosition = _repellant.Position;
                var diff = Corn.Position - senserPosition;
                float seconds = (float) time.ElapsedGameTime.TotalSeconds;
                float radius = _repellant.Radius;

                // Inside the rim the corn is placed exactly on the circle, at its current angle
                // turned by RadiansPerSecond times the frame time in either direction; of the two
                // candidates, the one closer to OriginalPosition wins. At 60 frames per second the
                // turn is about 0.0167 radians each way.
                if (diff.Length() < radius)
                {

                    var currentRotation = GetCurrentRotation(senserPosition);
                    var plusMinusRadians = seconds*RadiansPerSecond;

                    var bestReachable = Vector2.Zero;
                    float minReachableDistance = float.MaxValue;

                    foreach (var rotation in new[]{currentRotation-plusMinusRadians,currentRotation+plusMinusRadians})
                    {
                        var bestRotationMatrix = Matrix.CreateRotationZ(rotation);
                        var reachable = Vector2.UnitX*radius;
                        reachable = Vector2.Transform(reachable,bestRotationMatrix);
                        
                        // Compares squared distances, so picking the closer candidate needs no
                        // square root.
                        float distSquared =( (senserPosition+reachable)-OriginalPosition).LengthSquared();
                        if (distSquared<minReachableDistance)
                        {
                            bestReachable = reachable;
                            minReachableDistance = distSquared;
                        }
                    }

                    Corn.Position = senserPosition + bestReachable;
                }
                else
                {
                    // Outside the rim the corn moves toward OriginalPosition at up to ReturnSpeed
                    // units per second and stops once within 1.5f.ToWorld() of it; Math.Min keeps
                    // the last step from overshooting. For example, 2 units away with
                    // 0.0167-second frames gives steps of about 0.067.
                    var deltaOriginal = OriginalPosition - Corn.Position;
                    var lengthDeltaOriginal = deltaOriginal.Length();
                    if (lengthDeltaOriginal > 1.5f.ToWorld())
                    {
                        deltaOriginal.Normalize();
                        Corn.Position += Math.Min(lengthDeltaOriginal, seconds * ReturnSpeed) * deltaOriginal;    
                    }
                }
            }

            public void Draw(GameTime time)
            {
                Corn.Draw(time);
            }
        }
    }
}
