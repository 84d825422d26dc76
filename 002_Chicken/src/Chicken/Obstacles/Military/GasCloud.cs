/*
 * Static gas obstacle that reverses the player's controls on contact and cannot be destroyed by
 * impact. Init adds a sensor body at the first area, and OnHit requests the inverted-controls
 * effect. Update plays a gas puff clip about once per second just above that area.
 */
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Military
{
    class GasCloud : DestructibleObstacle
    {
        /// <summary>
        /// Visual-space offset that draws the clip 50 units above the area position.
        /// </summary>
        readonly Vector2 ClipOffset = new Vector2(0f, -50f);
        GameComponents _components = GameComponents.Instance;
        float _timeToNextBurst;

        public override void Init()
        {
            base.Init();
            _timeToNextBurst = 1f;
            Bodies.Add(GetStaticSensorBodyForAres(FirstAres));
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            _components.GameplayScreen.CollectibleEffectManager
                .TryAddEffect(_components.GameplayScreen.EffectsContainer[EEffect.InvertedControls],
                false, true);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // The timer counts down by elapsed seconds. Resetting it to 1 rather than adding 1
            // drops any overshoot, so a long frame does not make the next puff come sooner.
            _timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            GameplayScreen screen = _components.GameplayScreen;
            if (_timeToNextBurst <= 0f)
            {
                screen.AnimationsRenderer.AddActiveClip("OCEC/cloud_gas",
                    FirstAresWorldPosition.WorldToVisual() + ClipOffset,
                    false,
                    Factory.SpriteSheet,
                    "gas_cloud",
                    false);
                _timeToNextBurst = 1f;
            }
        }

        public override bool IsExplosive
        {
            get { return false; }
        }

        public override bool TryDestroyByImpact(EDestructionCause cause, Contact contact)
        {
            return false;
        }

        public override List<Vector2> TargetPositions
        {
            get
            {
                return new List<Vector2>(){FirstAresWorldPosition.WorldToVisual()};
            }
        }
    }
}
