/*
 * Marks a cemetery obstacle that puffs a smoke clip at its position about once per second until a
 * holy cross effect clears it. It listens to the static HolyCrossEffect.HolyCrossed event. It
 * responds only while on screen, and only once, by stopping its drawing and smoke, raising its own
 * IGotHolyCrossed event, and awarding a bonus.
 */
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Effects.Cemetery;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Cemetery
{
    class Darkness : InLevelObstacle, IHolyCrossable
    {
        private bool _stopDrawing;
        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Counts down in seconds and restarts at 1 after each burst, so one smoke clip is spawned
        /// per second.
        /// </summary>
        private float _timeToNextBurst;

        /// <summary>
        /// A static event, so one subscriber hears about every cleared Darkness instance.
        /// </summary>
        public static event HolyCrossedHandler IGotHolyCrossed;
        private bool _gotHolyCrossed;

        #region InLevelObstacle Impl

        public override void Init()
        {
            HolyCrossEffect.HolyCrossed += RespondToHolyCross;
            _stopDrawing = false;
            _timeToNextBurst = 1f;
            _gotHolyCrossed = false;
        }

        private void StopTriggering()
        {
            _stopDrawing = true;
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            // Unsubscribes from the static event, which would otherwise keep calling a removed
            // instance.
            HolyCrossEffect.HolyCrossed -= RespondToHolyCross;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _timeToNextBurst -= (float)time.ElapsedGameTime.TotalSeconds;
            var renderer = _components.GameplayScreen.AnimationsRenderer;
            if (_timeToNextBurst <= 0 && !_stopDrawing)
            {
                // The clip is placed at the obstacle's visual position. Smoke is spawned only
                // while not cleared.
                var particlePos = FirstAresWorldPosition.WorldToVisual();
                renderer.AddActiveClip("OCEC/cloud_smoke", particlePos, false, Factory.SpriteSheet, "gas_cloud2");
                _timeToNextBurst = 1f;
            }
        }

        public override void DrawBehind(GameTime time)
        {
            if (!_stopDrawing)
            {
                base.DrawBehind(time);
            }
        }

        public void RespondToHolyCross() 
        {
            GameplayScreen instance = GameComponents.Instance.GameplayScreen;
            // Only an instance on screen at the moment of the holy cross is cleared, and it can be
            // cleared only once.
            if (FirstAresWorldPosition.WorldToVisual().IsOnScreen(instance.Camera) && !_gotHolyCrossed)
            {
                _gotHolyCrossed = true;
                StopTriggering();

                if (IGotHolyCrossed != null)
                {
                    IGotHolyCrossed(this);
                }        

                // The 50-point bonus is positioned in screen space by subtracting the camera
                // position from the visual position.
                instance.ScoreKeeper.GiveBonusScore(50, FirstAresWorldPosition.WorldToVisual() - instance.Camera.Position.ToVector2());
                Achievements.AchievementsTracker.CheckBreaksStuff();
            }
        }
        #endregion
    }
}
