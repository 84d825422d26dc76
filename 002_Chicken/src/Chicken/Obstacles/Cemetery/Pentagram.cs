/*
 * Plays a pentagram animation that bursts fire at each peak. A chicken within 200 visual units of
 * the center catches fire, unless the water effect is active, in which case the burst only removes
 * the water.
 */
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Sounds;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Cemetery
{
    class Pentagram : InLevelObstacle
    {
        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Measured in visual units and converted to world units before the range check.
        /// </summary>
        const int FireParticleRadius = 200;

        #region InLevelObstacle Impl
        public override void Init()
        {
            var clip = SetupAsAnimatedClip(@"Motions\OCEC\pentagram", "particle_2", 3.1f);
            clip.PeakReached += clip_PeakReached;
        }

        void clip_PeakReached()
        {
            // The sound plays at every peak, whether or not the chicken is in range.
            GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.FireBurst, looping: false);
            bool isChickenInRange = MiscExtensions.ChickenIsInRange(_components, FirstAresWorldPosition, FireParticleRadius.ToWorld());
            if (isChickenInRange)
            {
                AddFireEffect();
            }
        }

        private void AddFireEffect()
        {
            CollectibleEffectManager fxManager = _components.GameplayScreen.CollectibleEffectManager;
            var waterEffect = fxManager.GetEffectForName(EEffect.Water);
            // Water and fire cancel out: an active water effect is consumed instead of adding
            // fire.
            if (waterEffect == null)
            {
                fxManager.TryAddEffect(EEffect.Fire);
            }
            else
            {
                fxManager.RemoveEffect(waterEffect);
            }
        }
        #endregion
    }
}
