/*
 * A ten-second collectible effect that plays the parasite sound when activated and turns on the
 * drunk post-processing effect while it is active. StartEffect sets the screen effect after the
 * base setup, and EndEffect switches it off again.
 */
using System;
using Chicken.Sounds;

namespace Chicken.Effects.Butchery
{
    public class BoozeEffect : CollectibleEffect
    {
        private GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get
            {
                return EEffect.Booze;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }

        #region CollectibleEffect members

        protected override GameplaySounds? ActivatedSound
        {
            get
            {
                return GameplaySounds.Parasite;
            }
        }

        #endregion

        public override void StartEffect()
        {
            base.StartEffect();
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.DrunkEffect;
        }

        public override void EndEffect()
        {
            base.EndEffect();
            // Sets None whatever post-processing effect is current when this effect ends.
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.None;
        }
    }
}
