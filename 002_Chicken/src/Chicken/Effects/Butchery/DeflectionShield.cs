/*
 * Instantly fires a shock wave from the player's screen position, switches post-processing to the
 * deflection shockwave, and makes nearby butchers deflect. SearchForObstacles walks every obstacle
 * in every module of every level chunk to find butchers. VerifyButcher applies the shield only to
 * butchers within 400 visual units, converted to world units, of the player.
 */
using System;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Obstacles.Butchery;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using System.Linq;
using Chicken.Screens.Gameplay;

namespace Chicken.Effects.Butchery
{
    class DeflectionShield : CollectibleEffect
    {
        private const int Radius = 400;
        private GameComponents _components = GameComponents.Instance;
        public override EEffect Name
        {
            get { return EEffect.DeflectionShield; }
        }

        public override TimeSpan Duration
        {
            // Zero because the effect is instant and has no running time.
            get { return TimeSpan.FromSeconds(0); }
        }

        public override bool IsInstant
        {
            get
            {
                return true;
            }
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            // The world position is converted to visual units, then the camera position is
            // subtracted to get the screen-relative point the shock wave starts from.
            var unscaledPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual() -
                                      _components.Camera.Position.ToVector2();

            _components.GameplayScreen.DeflectionShockWave.Trigger(unscaledPos);
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.DeflectionShockwave;

            SearchForObstacles();
        }

        private void SearchForObstacles()
        {
            var level = _components.GameplayScreen.EnvironmentLevel;
            var butchers = from chunk in level.LevelChunks
                           from block in chunk.Modules
                           from obstacle in block.Obstacles
                           where obstacle.Name == EObstacle.Butcher
                           select obstacle;

            foreach (var obstacle in butchers)
            {
                var butcher = obstacle as Butcher;
                VerifyButcher(butcher);
            }
        }

        private void VerifyButcher(Butcher butcher)
        {
            Vector2 pos = _components.GameplayScreen.TestSubject.Position;

            // Both positions are in world units, so the 400 radius is converted with ToWorld
            // before the comparison; a butcher exactly at the radius is not deflected.
            if (Vector2.Distance(pos, butcher.FirstAresWorldPosition) < Radius.ToWorld())
                butcher.ApplyDeflectionShield();
        }
    }
}
