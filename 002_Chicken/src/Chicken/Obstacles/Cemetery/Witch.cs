/*
 * Defines a follower obstacle witch that shows an idle animation until it starts following the
 * chicken. Once following, it trails the chicken at 4.5 world units for 8 seconds with a wailing
 * loop, drawn by the follower base. A holy cross received while it is following, or after, stops
 * the chase once. That response raises the static IGotHolyCrossed event, gives a bonus and plays a
 * puff clip. Removal also plays a puff if the witch is on screen and unsubscribes from the holy
 * cross event.
 */
using Chicken.Effects.Cemetery;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Chicken.Obstacles.Cemetery
{
    class Witch : FollowerObstacle, IHolyCrossable
    {
        /// <summary>
        /// Used only before following begins. Update and DrawBehind hand over to the base once
        /// isOrWasFollowing is set.
        /// </summary>
        private AnimatedSprite _witchIdle;


        public static event HolyCrossedHandler IGotHolyCrossed;
        private bool _gotHolyCrossed;

        #region FollowerObstacle Impl

        protected override TimeSpan InitialRemainingFollowTime
        {
            get
            {
                return TimeSpan.FromSeconds(8);
            }
        }

        protected override float DesiredWorldDistance
        {
            get
            {
                return 4.5f;
            }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.WailingWitchLoop;
            }
        }

        #endregion

        #region InLevelObstacle Impl

        /// <summary>
        /// Supplies the follower's moving sprite and empties BgRenderElements, so the moving sprite
        /// is not also drawn as a background element.
        /// </summary>
        protected override RenderElement2D GetRendererElement()
        {
            AnimatedSprite anim = SetupAsAnimatedSpriteIlo(2, 2, 4, 12, Vector2.Zero, 2);
            anim.Rotation = 0;
            BgRenderElements.Clear();
            return anim;
        }

        public override void DrawBehind(Microsoft.Xna.Framework.GameTime time)
        {
            // Before the chase, only the idle animation is drawn, at the placement position.
            if (!isOrWasFollowing)
            {
                _witchIdle.Draw(time);
            }
            else
            {
                base.DrawBehind(time);
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            
            if (!isOrWasFollowing)
            {
                _witchIdle.Update(time);
            }
        }

        #endregion

        public override void Init()
        {
            base.Init();

            Chicken.Effects.Cemetery.HolyCrossEffect.HolyCrossed += RespondToHolyCross;

            _gotHolyCrossed = false;
            GetIdleAnim();
        }

        private void GetIdleAnim()
        {
            // The idle clip comes from the "WitchIdle" sheet region.
            var idleSetting = new AnimationSettings(4, 2, 7, 12, 0, Vector2.Zero, Factory.SpriteSheet.GetRectangle("WitchIdle"), 2);
            _witchIdle = new AnimatedSprite();
            var idleAnim = new Animation(Factory.SpriteSheet.GetTexture("WitchIdle"), idleSetting);
            var witchIdleState = new AnimationState(idleAnim);
            _witchIdle.LoadContent(witchIdleState);
            _witchIdle.SpriteEffects = FirstAresIsInverse ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            // Mirrors the origin horizontally for inverse placements. For example, a width of 120
            // with an origin X of 30 gives 90.
            _witchIdle.Origin = FirstAresIsInverse ? new Vector2(FirstAres.ObstacleData.Width - FirstAresVisualOrigin.X, FirstAresVisualOrigin.Y) : FirstAresVisualOrigin;
            _witchIdle.Position = base.FirstAresWorldPosition.WorldToVisual();
           
            // Resets to the first frame and runs a zero-time update, so the idle sprite has a
            // frame before its first draw.
            _witchIdle.CurrentAnimation.Reset(0);
            _witchIdle.Update(0);
        }

        public override void RemoveAndDestroy()
        {
            GameplayScreen gpScreen = GameComponents.Instance.GameplayScreen;

            // The puff plays at the witch's current moving position, and only if that position is
            // visible.
            Vector2 bubbleVisualPos = MovingPartsPositions[0];
            if (bubbleVisualPos.IsOnScreen(gpScreen.Camera))
            {
                gpScreen.AnimationsRenderer.AddActiveClip("death", bubbleVisualPos, false, Factory.SpriteSheet, "puf_simple_frame01");
            }

            Chicken.Effects.Cemetery.HolyCrossEffect.HolyCrossed -= RespondToHolyCross;
            base.RemoveAndDestroy();
        }

        public void RespondToHolyCross()
        {
            // Unlike Darkness, there is no screen check: the witch reacts only once it is or was
            // following, and only once.
            if (isOrWasFollowing && !_gotHolyCrossed)
            {
                _gotHolyCrossed = true;
                StopFollowing();
                if (IGotHolyCrossed != null)
                {
                    IGotHolyCrossed(this);
                }
                
                components.GameplayScreen.ScoreKeeper.GiveBonusScore(50, MovingPartsPositions[0] - components.Camera.Position.ToVector2());
                // This puff is drawn 35 pixels below the moving position.
                components.GameplayScreen.AnimationsRenderer.AddActiveClip("death", MovingPartsPositions[0] + new Vector2(0, 35), false, Factory.SpriteSheet, "puf_simple_frame01");
                Achievements.AchievementsTracker.CheckBreaksStuff();
            }
        }
    }
}
