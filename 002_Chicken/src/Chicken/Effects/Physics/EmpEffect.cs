/*
 * Implements the EMP pickup as an instant effect. It plays the EMP blast sound, starts a shock
 * wave at the player's screen position and switches post-processing to that wave. It then
 * permanently disables electricity on electric obstacles near the screen and on every
 * electricity-based follower among the gameplay screen's random components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Obstacles.Physics;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Physics
{
    class EMPEffect : CollectibleEffect
    {
        public override EEffect Name
        {
            get { return EEffect.EMP; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.Zero; }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get
            {
                return GameplaySounds.EmpBlast;
            }
        }

        public override bool IsInstant
        {
            get { return true; }
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // Subtracting the camera position from the visual position gives screen coordinates,
            // passed to Trigger as the wave's origin.
            Vector2 origin = gs.TestSubject.Position.WorldToVisual()
                - GameComponents.Instance.Camera.Position.ToVector2();

            gs.EMPShockWave.Trigger(origin);
            gs.CurrentEffect = EPostProcessingEffect.EMPShockWave;

            foreach (IElectricityBased obstacle in GetElectricObstacles())
            {
                obstacle.DisableElectricityPermanently();
            }

            foreach (IElectricityBased follower in _components.GameplayScreen.RandomComponents.OfType<IFollower>().OfType<IElectricityBased>())
            {
                follower.DisableElectricityPermanently();
            }
        }

        /// <summary>
        /// Taken from GameComponents.Instance when the effect object is built.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Walks every module of every level chunk and keeps electric obstacles whose first world
        /// position passes IsOnScreen with a margin of 50, where the power switch effect uses 0.
        /// Each match is cast to InLevelObstacle, so an electric obstacle of another type would
        /// throw here.
        /// </summary>
        private IEnumerable<IElectricityBased> GetElectricObstacles()
        {
            GameplayScreen gs = GameComponents.Instance.GameplayScreen;
            EnvironmentLevel envLevel = gs.EnvironmentLevel;

            List<IElectricityBased> returnObst = new List<IElectricityBased>();

            foreach (LevelChunk levelChunk in envLevel.LevelChunks)
            {
                foreach (BlockModule blockModule in levelChunk.Modules)
                {
                    foreach (IElectricityBased obstacle in blockModule.Obstacles.OfType<IElectricityBased>())
                    {
                        InLevelObstacle ilo = (InLevelObstacle)obstacle;

                        if(ilo.FirstAresWorldPosition.WorldToVisual().IsOnScreen(gs.Camera, 50))
                            returnObst.Add(obstacle);
                    }
                }
            }

            return returnObst;
        }
    }
}
