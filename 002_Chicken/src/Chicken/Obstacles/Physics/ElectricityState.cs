/*
 * Shared power switch for obstacles that can be turned off by wires or an EMP. The owning obstacle
 * creates one with power on and forwards its interface members to it. Turning power on or off
 * raises a static change event. Permanent disabling, done once, awards bonus points, plays a
 * static-electricity animation and raises a static disabled event. The animation is registered
 * once under a fixed name in the gameplay screen's frame-based renderer and shared by all
 * instances.
 */
using System;
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Physics
{
    class ElectricityState : IElectricityBased
    {
        const int BonusPointsOnEMP = 50;

        bool _isElectricityOn;
        public bool IsElectricityOn
        {
            get
            {
                return _isElectricityOn;
            }
            set
            {
                // The setter does nothing once power is permanently disabled or when the value is
                // unchanged, so the event fires only on real transitions.
                if (_isPermanentlyDisabled || value == _isElectricityOn)
                {
                    return;
                }

                _isElectricityOn = value;

                if (ElectricityStateChanged != null)
                {
                    ElectricityStateChanged(this, new ElectricityStateChangedEventArgs()
                    {
                        Obstacle = Obstacle,
                        IsOn = _isElectricityOn
                    });
                }
            }
        }

        bool _isPermanentlyDisabled;

        public InLevelObstacle Obstacle { get; set; }

        public ElectricityState(InLevelObstacle ilo)
        {
            Obstacle = ilo;
            // The constructor sets the field directly, so creating the state raises no change
            // event.
            _isElectricityOn = true;

            EnsureElectricityAnimationIsLoaded(ilo.Factory.SpriteSheet);
        }

        void EnsureElectricityAnimationIsLoaded(Chicken.Textures.ISpriteSheet sheet)
        {
            var gameplayScreen = GameComponents.Instance.GameplayScreen;

            if (!gameplayScreen.FrameBasedAnimationsRenderer.ContainsAnimation("StaticElectricity"))
            {
                Texture2D texElectricity = sheet.GetTexture("StaticElectricity");
                Rectangle rectElectricity = sheet.GetRectangle("StaticElectricity");
                AnimationSettings staticElectricityAnimSettings = new AnimationSettings(3, 2, 6, 12f, 0f, Vector2.Zero,
                    rectElectricity, 0);
                Animation staticElectricityAnim = new Animation(texElectricity, staticElectricityAnimSettings);
                staticElectricityAnim.Origin = staticElectricityAnim.FrameSize / 2f;

                gameplayScreen.FrameBasedAnimationsRenderer.AddAnimation("StaticElectricity", staticElectricityAnim);
            }
        }

        public static event EventHandler<ElectricityDisabledEventArgs> ElectricityPermanentlyDisabled;
        public static event EventHandler<ElectricityStateChangedEventArgs> ElectricityStateChanged;

        public Vector2 WireConnectionPoint
        {
            get 
            {
                return Obstacle.FirstAresWorldPosition;
            }
        }

        public void DisableElectricityPermanently()
        {
            (Obstacle as IElectricityBased).IsElectricityOn = false;

            // The power-off above goes through the owning obstacle's own setter, so its side
            // effects run as well, such as the clip timer reset in QuantumBeamGun. It still
            // reaches this state's setter because the flag is set only at the end of this block.
            // Later calls skip the block and the setter ignores them, so the reward and animation
            // happen once. The cast yields null if the obstacle does not implement
            // IElectricityBased.
            if (!_isPermanentlyDisabled)
            {
                Chicken.Achievements.AchievementsTracker.CheckBreaksStuff();

                if (ElectricityPermanentlyDisabled != null)
                {
                    ElectricityPermanentlyDisabled(this, new ElectricityDisabledEventArgs()
                    {
                        Obstacle = Obstacle
                    });
                }

                RewardPlayer();

                TriggerStaticElectricity();

                _isPermanentlyDisabled = true;
            }
        }

        void TriggerStaticElectricity()
        {
            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            gameplayScreen.FrameBasedAnimationsRenderer.PlayAnimation("StaticElectricity",
                Obstacle.VisualEffectsOrigin, 2);
        }

        void RewardPlayer()
        {
            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            // The bonus is shown at the obstacle's first area, converted from world to visual to
            // screen coordinates.
            gameplayScreen.ScoreKeeper.GiveBonusScore(BonusPointsOnEMP,
                gameplayScreen.Camera.WorldToScreen(Obstacle.FirstAresWorldPosition.WorldToVisual()), false);
        }

        public class ElectricityDisabledEventArgs : EventArgs
        {
            public InLevelObstacle Obstacle { get; set; }
        }

        public class ElectricityStateChangedEventArgs : EventArgs
        {
            public InLevelObstacle Obstacle { get; set; }
            public bool IsOn { get; set; }
        }
    }
}
