/*
 * Instant effect that raises the static NukeActivated event with the chicken's position in visual
 * units and a search distance of 700, then shakes the camera and plays the white-screen special
 * effect.
 */
using Microsoft.Xna.Framework;
using System;
using Chicken.Collectibles.Edibles;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Textures;
using Box2D.XNA;
using Jalnonor.Games.Common.Utils;
using Chicken.Extensions;
using Chicken.Sounds;

namespace Chicken.Effects.Military
{
    class NukeEffect : CollectibleEffect
    {
        #region Fields and properties
        /// <summary>
        /// The event is static, so it is shared across all instances; handlers receive the visual
        /// position and the distance to search within.
        /// </summary>
        public static NukeEffectHandler NukeActivated;

        GameComponents _components = GameComponents.Instance;

        const float SearchDistance = 700;
        
        protected override GameplaySounds? ActivatedSound
        {
            get
            {
                return GameplaySounds.Nuke;
            }
        }

        public override EEffect Name
        {
            get { return EEffect.Nuke; }
        }

        public override TimeSpan Duration
        {
            get { return new TimeSpan(); }
        }

        public override bool IsInstant
        {
            get { return true; }
        }
        #endregion

        #region Methods

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            Vector2 positionInVirtual = _components.GameplayScreen.TestSubject.Position.WorldToVisual();

            // If no handler is attached, the event is skipped, but the shake and flash still run.
            if (NukeActivated != null)
            {
                NukeActivated(positionInVirtual, SearchDistance);
            }

            _components.GameplayScreen.Camera.Shake(15, 0.8f);
            _components.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.WhiteScreen);
        }

        #endregion

        public delegate void NukeEffectHandler(Vector2 position, float distance);
    }
}
