/*
 * Plays a sprite-sheet animation on a 2D render element: each Update advances the held
 * AnimationState, copies its texture and frame rectangle onto the element, and raises
 * AnimationStarted or AnimationEnded on start or end frames. Position is a stored base position
 * plus an offset taken from the animation, mirrored on X unless the sprite is flipped
 * horizontally. LoadContent must come before Update, flipping or restarting, because those read
 * the held animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework.Content;

namespace Jalnonor.Games.Common.Rendering
{
    public class AnimatedSprite : RenderElement2D
    {
        public delegate void AnimationEndedHandler(AnimatedSprite source);
        public event AnimationEndedHandler AnimationEnded;

        public delegate void AnimationStartedHandler(AnimatedSprite source);
        public event AnimationStartedHandler AnimationStarted;


        /// <summary>
        /// AnimationState is a struct, so mutating calls go through this field; calling them on the
        /// value returned by the CurrentAnimation getter would only change a copy.
        /// </summary>
        private AnimationState currentAnimation;
        
        private bool updatable;

        private Vector2 basePosition;

        public AnimationState CurrentAnimation
        {
            get
            {
                return currentAnimation;
            }
            set
            {
                this.currentAnimation = value;
                this.UpdateOffset(this.SpriteEffects);
            }
        }

        public bool Loopable { get; set; }

        public bool Updatable { get { return updatable; } set { updatable = value; } }

        public AnimatedSprite()
        {
            Loopable = true;
            updatable = true;
        }

        public override void SetInitialState()
        {
            base.SetInitialState();
            this.RestartAnimation();
        }

        public void RestartAnimation()
        {
            updatable = true;
            
            currentAnimation.Reset(0);
            // Clearing the stored event name makes frame 0's AnimationStart count as a change, so
            // the Update(0) below raises AnimationStarted at once, unless the state is frozen.
            currentAnimation.FrameEventName = EAnimationEventName.None;
            
            Update(0);
        }

        public void LoadContent(ContentManager content, string assetName, AnimationSettings animationSettings)
        {
            var com = content.Load<Texture2D>(assetName);
            this.LoadContent(new AnimationState(new Animation(com, animationSettings)));
        }

        public void LoadContent(AnimationState animationState)
        {
            currentAnimation = animationState;
            this.CurrentTexture = animationState.CurrentTexture;
            this.Color = Color.White;
            this.Rotation = 0;
            this.Scale = Vector2.One;
            this.SourceRect = null;
            this.Origin = currentAnimation.Animation.Origin;

            UpdateOffset(this.SpriteEffects);
        }

        public override RenderElement2D Clone()
        {
            var spri = new AnimatedSprite();
            
            // The copy shares the same Animation object but restarts at frame 0 at the base frame
            // rate, with no event subscribers; the Update(0) below fills in its texture and source
            // rectangle.
            spri.currentAnimation = currentAnimation.GetCopy();
            spri.currentAnimation.Reset(0);
            CopyFields(spri);
            spri.BasePosition = this.BasePosition;
            spri.Update(0);
            
            return spri;
        }

        public override void Update(float elapsedSeconds)
        {
            base.Update(elapsedSeconds);
            if (this.updatable)
            {
                currentAnimation.Update(elapsedSeconds);
                this.CurrentTexture = currentAnimation.CurrentTexture;
                SourceRect = currentAnimation.CurrentSourceRect;

                if (currentAnimation.IsEventFrame) if (CurrentAnimation.FrameEventName == EAnimationEventName.AnimationStart) { if (AnimationStarted != null) AnimationStarted(this); }
                // For a non-looping sprite, the end frame stops frame updates after the handlers
                // run, and they stay stopped until RestartAnimation.
                if (currentAnimation.IsEventFrame) if (CurrentAnimation.FrameEventName == EAnimationEventName.AnimationEnd) { if (AnimationEnded != null) { AnimationEnded(this); } if (!this.Loopable) { this.updatable = false; } }
            }
        }

        public Vector2 BasePosition
        {
            get
            {
                return this.basePosition;
            }
            set
            {
                this.basePosition = value;
            }
        }

        public override SpriteEffects SpriteEffects
        {
            get
            {
                return base.SpriteEffects;
            }
            set
            {
                base.SpriteEffects = value;
                // Before LoadContent the held state's Animation is null, and UpdateOffset would
                // dereference it.
                if (this.currentAnimation.Animation != null)
                    UpdateOffset(value);
            }
        }

        private void UpdateOffset(SpriteEffects effects)
        {
            // Only the exact FlipHorizontally value keeps the offset's X; any other value,
            // including FlipHorizontally combined with FlipVertically, negates it.
            if(effects == SpriteEffects.FlipHorizontally)
                this.Offset = new Vector2(this.currentAnimation.Animation.Offset.X, this.currentAnimation.Animation.Offset.Y);
           else
                this.Offset = new Vector2(-this.currentAnimation.Animation.Offset.X, this.currentAnimation.Animation.Offset.Y);
        }

        /// <summary>
        /// Example: with Offset (-5, 3), setting Position to (100, 100) stores base (105, 97);
        /// flipping horizontally then makes Offset (5, 3), and Position reads (110, 100).
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                return this.basePosition + Offset;
            }
            set
            {
                this.basePosition = value - Offset;
            }
        }
    }
}
