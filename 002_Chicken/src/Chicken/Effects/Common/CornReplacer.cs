/*
 * Base for effects that replace corn collectibles near the camera. LoadContent creates a
 * BodySensor and StartEffect subscribes to it, so LoadContent must come first. DetectedBody only
 * queues corn that enters the sensor. Update creates the sensor body on its first call, moves the
 * sensor with the camera, then passes each queued corn to the subclass's ReplaceCorn and empties
 * the queue. EndEffect unsubscribes and destroys the body.
 */
using System.Collections.Generic;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Chicken.Utils;
using Microsoft.Xna.Framework;
using Box2D.XNA;

namespace Chicken.Effects.Common
{
    public abstract class CornReplacer : CollectibleEffect
    {
        List<InLevelCollectible> _cornToReplace = new List<InLevelCollectible>();
        private BodySensor _sensor;

        protected abstract void ReplaceCorn(InLevelCollectible ilc);

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _sensor = new BodySensor();
        }

        public override void StartEffect()
        {
            base.StartEffect();
            _sensor.FixtureEnteredSensor += DetectedBody;
        }

        /// <summary>
        /// Bodies whose user data is not an InLevelCollectible, or collectibles other than corn,
        /// are ignored.
        /// </summary>
        private void DetectedBody(BodySensor sender, Fixture fixture)
        {
            InLevelCollectible ilc = fixture.GetBody().GetUserData() as InLevelCollectible;
            if (ilc == null)
            {
                return;
            }
            if (ilc.Collectible.Name == ECollectible.Corn)
            {
                _cornToReplace.Add(ilc);
            }
        }

        /// <summary>
        /// Subclasses override this to give the sensor its fixture; the base returns null.
        /// </summary>
        protected virtual FixtureDef SensorFixtureDef()
        {
            return null;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            GameplayScreen gameScreen = GameComponents.Instance.GameplayScreen;
            if (!_sensor.IsBodyCreated)
            {
                _sensor.CreateSensorBody(SensorFixtureDef());
            }

            // The sensor sits at the camera position plus a fixed (240, 400) in visual units,
            // converted to world units.
            _sensor.WorldPosition =
                (gameScreen.Camera.Position.ToVector2() + new Vector2(240, 400))
                .VisualToWorld();

            foreach (InLevelCollectible levelCollectible in _cornToReplace)
            {
                ReplaceCorn(levelCollectible);
            }
            // Clearing after the loop means each queued corn is handed to ReplaceCorn once per
            // Update.
            _cornToReplace.Clear();
        }

        public override void EndEffect()
        {
            base.EndEffect();
            // Unsubscribes before destroying the body, so no more corn is queued after the effect
            // ends.
            _sensor.FixtureEnteredSensor -= DetectedBody;
            _sensor.DestroySensorBody();
        }
    }
}
