/*
 * Extends BodySensor to keep, for each body, the list of its fixtures currently inside the sensor.
 * Only fixtures that the optional predicate accepts are counted, and all of them are when no
 * predicate is given.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Chicken.Screens.Gameplay;
using Box2D.XNA;

namespace Chicken.Utils
{
    class BodyContainer : BodySensor
    {
        Predicate<Fixture> _isFixtureWorthy;
        Dictionary<Body, List<Fixture>> _bodiesInsideTheSensor = new Dictionary<Body, List<Fixture>>();

        public BodyContainer(Predicate<Fixture> isFixtureWorthy = null)
        {
            _isFixtureWorthy = isFixtureWorthy ??
                new Predicate<Fixture>(
                    delegate(Fixture fix)
                    {
                        return true;
                    });
        }

        public Dictionary<Body, List<Fixture>> BodiesInsideTheSensor
        {
            get { return _bodiesInsideTheSensor; }
        }

        protected override void OnFixtureEntered(Fixture fixture)
        {
            // Rejected fixtures are filtered out before the base call, so they neither enter the
            // dictionary nor raise FixtureEnteredSensor.
            if (!_isFixtureWorthy(fixture)) return;

            base.OnFixtureEntered(fixture);
            
            Body body = fixture.GetBody();
            if (_bodiesInsideTheSensor.ContainsKey(body))
                _bodiesInsideTheSensor[body].Add(fixture);
            else
                _bodiesInsideTheSensor.Add(body, new List<Fixture>() { fixture });
        }

        protected override void OnFixtureLeft(Fixture fixture)
        {
            // Leaving is not filtered: the base event fires for every fixture. A body keeps its
            // key, with an empty list, after all its fixtures have left.
            base.OnFixtureLeft(fixture);

            Body body = fixture.GetBody();
            if (_bodiesInsideTheSensor.ContainsKey(body))
            {
                _bodiesInsideTheSensor[body].Remove(fixture);
            }
        }

        public override void DestroySensorBody()
        {
            base.DestroySensorBody();
            _bodiesInsideTheSensor.Clear();
        }
    }
}
