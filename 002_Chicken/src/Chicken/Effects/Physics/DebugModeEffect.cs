/*
 * For ten seconds, switches the gameplay screen's post-processing to Pixelated and sets it to None
 * when the effect ends.
 */
using System;

namespace Chicken.Effects.Physics
{
    class DebugModeEffect : CollectibleEffect
    {
        private GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.DebugMode; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        public override void StartEffect()
        {
            base.StartEffect();


            //testing the pixelshader
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.Pixelated;
        }

        public override void EndEffect()
        {
            base.EndEffect();

            // Sets None, not whichever effect was active before StartEffect.
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.None;
        }
    }
}
