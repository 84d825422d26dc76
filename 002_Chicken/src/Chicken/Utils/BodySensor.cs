/*
 * Wraps a Box2D sensor body in the gameplay world and turns the shared contact listener's begin
 * and end events into FixtureEnteredSensor and FixtureLeftSensor events for whatever touches it.
 * CreateSensorBody must run before WorldPosition is used and before any contacts are reported.
 * DestroySensorBody unsubscribes the handlers and queues the body for removal by the gameplay
 * screen. Contacts with the TestSubject's own body are ignored.
 */
using Microsoft.Xna.Framework;
using Box2D.XNA;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Chicken.Extensions;

namespace Chicken.Utils
{
    class BodySensor
    {
        public delegate void FixtureChangeHandler(BodySensor sender, Fixture detectedFixture);

        public event FixtureChangeHandler FixtureEnteredSensor;
        public event FixtureChangeHandler FixtureLeftSensor;

        /// <summary>
        /// Shared by every sensor created without its own FixtureDef.
        /// </summary>
        private static FixtureDef _screenSizedFixtureDef = ScreenSizedFixtureDef();
        
        static private FixtureDef ScreenSizedFixtureDef()
        {
            FixtureDef ret = new FixtureDef();
            PolygonShape shape = new PolygonShape();
            // SetAsBox takes half-extents, so this box is 480 by 800 in the units that ToWorld
            // converts from.
            shape.SetAsBox(240.ToWorld(), 400.ToWorld());
            ret.shape = shape;
            ret.isSensor = true;
            return ret;
        }

        private Body _body;

        public bool IsBodyCreated { get { return _body != null; } }

        public void CreateSensorBody(FixtureDef fdef = null)
        {
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            BodyDef def = new BodyDef();
            def.type = BodyType.Dynamic;
            def.userData = "ScreenSizedBodySensor";
            _body = gameplayScreen.World.CreateBody(def);
            _body.CreateFixture(fdef ?? _screenSizedFixtureDef);

            ContactListener listener = gameplayScreen.ContactListener;
            // The listener belongs to the gameplay screen, so these handlers receive every contact
            // in the world and must filter for this body.
            listener.BeginContactEvent +=
                new ContactEventHandler(ContactListener_BeginContactEvent);
            listener.EndContactEvent +=
                new ContactEventHandler(ContactListener_EndContactEvent);
        }

        private void ContactListener_BeginContactEvent(Contact c)
        {
            Body chickenBody = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;

            Body bodyA = c.GetFixtureA().GetBody();
            Body bodyB = c.GetFixtureB().GetBody();

            // Only the fixture on the other side of the contact is reported, and the else-if
            // handles each contact once, whichever side the sensor is on.
            if (bodyA == _body && bodyB != chickenBody)
            {
                OnFixtureEntered(c.GetFixtureB());
            }
            else if (bodyB == _body && bodyA != chickenBody)
            {
                OnFixtureEntered(c.GetFixtureA());
            }
        }

        private void ContactListener_EndContactEvent(Contact c)
        {
            Body chickenBody = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;

            Body bodyA = c.GetFixtureA().GetBody();
            Body bodyB = c.GetFixtureB().GetBody();

            if (bodyA == _body && bodyB != chickenBody)
            {
                OnFixtureLeft(c.GetFixtureB());
            }
            else if (bodyB == _body && bodyA != chickenBody)
            {
                OnFixtureLeft(c.GetFixtureA());
            }
        }

        protected virtual void OnFixtureLeft(Fixture fixture)
        {
            if (FixtureLeftSensor != null)
                FixtureLeftSensor(this, fixture);
        }

        protected virtual void OnFixtureEntered(Fixture fixture)
        {
            if (FixtureEnteredSensor != null)
                FixtureEnteredSensor(this, fixture);
        }

        public virtual void DestroySensorBody()
        {
            if (_body != null)
            {
                GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
                // A new delegate for the same instance method compares equal, so this removes the
                // handler added in CreateSensorBody.
                gameplayScreen.ContactListener.BeginContactEvent -=
                    new ContactEventHandler(ContactListener_BeginContactEvent);
                gameplayScreen.ContactListener.EndContactEvent -=
                    new ContactEventHandler(ContactListener_EndContactEvent);
                // The body is added to the gameplay screen's removal list rather than destroyed
                // here; nulling _body makes IsBodyCreated false and turns a second call into a
                // no-op.
                gameplayScreen.BodiesToBeRemoved.Add(_body);
                _body = null;
            }
        }

        public Vector2 WorldPosition
        {
            get { return _body.Position; }
            set { _body.Position = value; }
        }
    }
}
