/*
 * Overlays a diseased-corn sprite on corn collectibles that fall inside a sensor body that follows
 * the camera, for the effect's seven seconds. LoadContent builds the sensor container with a
 * corn-only fixture filter and sizes the overlay. StartEffect subscribes to sensor entries. Update
 * creates the sensor on first use and moves it with the camera. In the last 1.5 seconds, Update
 * adds and removes the overlay on every corn inside, in step with a blinker. The overlay is keyed
 * by the effect's Id in each corn's sprite collection, and EndEffect strips it from every body
 * still inside before destroying the sensor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.XNA;
using Chicken.Collectibles;
using Chicken.Collectibles.Edibles;
using Chicken.Extensions;
using Chicken.Textures;
using Chicken.Utils;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Butchery
{
    public class DiseasedCornEffect : EffectWithPersistentId 
    {
        #region Fields and properties
        /// <summary>
        /// One sprite instance is added to every infected corn, so all of them share the same
        /// origin and scale.
        /// </summary>
        private StaticSprite _diseasedCornSprite;

        private BodyContainer _container;
        private Blinker _blinker;

        /// <summary>
        /// Blinking starts once RemainingTime falls below this value, and it also sets how long the
        /// blinking runs.
        /// </summary>
        public static readonly TimeSpan SwitchBlinkTime = TimeSpan.FromSeconds(1.5);

        public override EEffect Name
        {
            get { return EEffect.DiseasedCorn; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(7); }
        }
        #endregion

        #region Methods

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            // The sensor only reports fixtures that pass FixtureIsCornFixture, so
            // SpreadDiseaseToCorn can assume the body holds an InLevelCollectible.
            _container = new BodyContainer(FixtureIsCornFixture);
            // The blinker's visible and hidden transitions, not its drawing, drive the adding and
            // removing of the overlay in Update.
            _blinker = new Blinker(TimeSpan.FromSeconds(0.1f));

            _diseasedCornSprite = sheet.GetSprite("DiseasedCornCorn");
            // The origin is centred so the overlay sits centred on the corn.
            _diseasedCornSprite.Origin = _diseasedCornSprite.UnscaledSize / 2;
            // Scale is computed per axis, making the overlay 10% larger than in-level corn: with a
            // 40x40 corn size and an 80x80 sprite, the scale is 44/80 = 0.55.
            _diseasedCornSprite.Scale = Corn.CornInLevelSize * 1.1f / _diseasedCornSprite.UnscaledSize;
        }

        /// <summary>
        /// Returns false for any body whose user data is not an InLevelCollectible, including null
        /// user data, because "is" fails on null.
        /// </summary>
        private bool FixtureIsCornFixture(Fixture f)
        {
            var userData = f.GetBody().GetUserData();
            if (userData is InLevelCollectible)
            {
                var iLC = (InLevelCollectible) userData;
                return iLC.Collectible.Name == ECollectible.Corn;
            }
            return false;
        }

        public override void StartEffect()
        {
            base.StartEffect();

            // EndEffect removes this handler, so each start must be paired with an end to avoid
            // duplicate subscriptions.
            _container.FixtureEnteredSensor += FixtureEnteredSensor;
            // Resets the blinker so a blink cycle left over from a previous run does not carry
            // into this one.
            _blinker.StopBlinking();
        }

       
        public override void DoubleEffect()
        {
            base.DoubleEffect();
            // Stops any blink in progress; Update starts blinking again whenever RemainingTime is
            // below SwitchBlinkTime and the timer is idle.
            _blinker.StopBlinking();
        }

        private void FixtureEnteredSensor(BodySensor sender, Fixture detectedFixture)
        {
            SpreadDiseaseToCorn(detectedFixture.GetBody());
        }

        void SpreadDiseaseToCorn(Body cornBody)
        {
            var part = cornBody.BodyData<InLevelCollectible>();
            // The Contains check stops a second entry under the same Id, for example when corn
            // re-enters the sensor or AddDiseaseToAll passes over corn that is already infected.
            if (!part.Sprite.Contains(Id))
            {
                part.Sprite.Add(Id, _diseasedCornSprite);
            }
        }

        void RemoveDiseaseFromCorn(Body cornBody)
        {
            var part = cornBody.BodyData<InLevelCollectible>();
            part.Sprite.Remove(Id);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // The sensor body is created lazily here rather than in StartEffect, and it is
            // recreated after EndEffect has destroyed it.
            if (!_container.IsBodyCreated)
            {
                _container.CreateSensorBody();
            }

            _blinker.Update(time);
            // With the 7 s duration, blinking starts about 5.5 s in and runs for 1.5 s; the
            // IsTimerRunning check keeps it from being restarted every frame.
            if (RemainingTime < SwitchBlinkTime && !_blinker.IsTimerRunning)
            {
                _blinker.StartBlinking(SwitchBlinkTime);      
            }

            // Comparing the previous and current visibility acts only on transitions, so the
            // overlay is added or removed once per blink edge, not on every frame.
            if(_blinker.IsTimerRunning)
            {
                //just remove it
                if(_blinker.WasBlinkingObjectVisible && !_blinker.IsBlinkingObjectVisible)
                {
                    RemoveAllDisease();                                    
                }//add it
                else if(!_blinker.WasBlinkingObjectVisible && _blinker.IsBlinkingObjectVisible)
                {
                    AddDiseaseToAll();                    
                }
            }

            var gps = GameComponents.Instance.GameplayScreen;
            // Keeps the sensor at the camera position offset by (240, 400) in visual units,
            // converted to world coordinates.
            _container.WorldPosition = (gps.Camera.Position.ToVector2() + new Vector2(240, 400)).VisualToWorld();
        }


        private void AddDiseaseToAll()
        {
            foreach (var body in _container.BodiesInsideTheSensor.Keys)
            {
                SpreadDiseaseToCorn(body);
            }
        }

        private void RemoveAllDisease()
        {
            foreach (var body in _container.BodiesInsideTheSensor.Keys)
            {
                RemoveDiseaseFromCorn(body);
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();

            // Removal must happen before DestroySensorBody, while BodiesInsideTheSensor still
            // lists the infected corn.
            RemoveAllDisease();
            _container.DestroySensorBody();
            _container.FixtureEnteredSensor -= FixtureEnteredSensor;
        }

        #endregion
    }
}
