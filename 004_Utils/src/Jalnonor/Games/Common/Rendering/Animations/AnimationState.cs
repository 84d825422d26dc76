/*
 * Tracks playback of one Animation. A timer gathers elapsed seconds and moves to the next frame
 * once it reaches the frame length, and the frame index becomes a source rectangle in the sheet.
 * The frame's event is compared with the last one seen, so IsEventFrame is true only on the update
 * where that name changes. Speed setters change only the frame length, which Reset and
 * ResetFramerate restore from the base frame rate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Common.Rendering.Animations
{
    public struct AnimationState
    {
        private float actualFrameLength;

        private float timer;
        private int currentFrame;

        public Animation Animation { get; private set; }

        public Texture2D CurrentTexture
        {
            get
            {
                return Animation.Texture;
            }
            private set { }
        }

        public Rectangle? CurrentSourceRect { get; private set; }

        public bool IsFrozen { get; set; }
        public bool IsEventFrame { get; private set; }
        public EAnimationEventName FrameEventName { get; set; }

        public float ActualFrameLength
        {
            get { return actualFrameLength; }
        }

        public int CurrentFrame
        {
            get { return currentFrame; }
            set { this.currentFrame = value; }
        }

        public AnimationState(Animation animation)
            : this()
        {
            this.timer = 0;
            this.currentFrame = 0;
            this.IsFrozen = false;
            this.IsEventFrame = false;
            this.FrameEventName = EAnimationEventName.None;
            
            this.Animation = animation;
            this.CurrentSourceRect = null;
            this.actualFrameLength = 1 / animation.BaseFramerate;
        }

        /// <summary>
        /// The copy shares the Animation object and keeps the current frame. Reset gives it the
        /// base frame length and a zero timer, while IsFrozen and the event name take their
        /// defaults, so any custom speed is not carried over.
        /// </summary>
        public AnimationState GetCopy()
        {
            var clone = new AnimationState();
            clone.Animation = this.Animation;
            clone.Reset(this.currentFrame);

            return clone;
        }

        /// <summary>
        /// Keeps the animation moving horizontally at a constant speed instead of FPS.
        /// </summary>
        /// <param name="pixelsPerSecond">Number of pixels to move per second</param>
        public void SetHorizontalSpeed(float pixelsPerSecond)
        {
            if(pixelsPerSecond != 0)
            {
                // fps = rate * speed / distance
                float targetFrameRate = pixelsPerSecond * Animation.BaseFramerate / Animation.HorizontalPixelsPerSecond;
                // Example: 10 fps at a base of 100 pixels per second, asked for 50 pixels per
                // second, gives 5 fps and a frame length of 0.2 s. A zero speed freezes playback
                // instead, which also avoids dividing by zero.
                this.actualFrameLength = 1 / targetFrameRate;

                this.IsFrozen = false;
            }
            else
            {
                // Target distance is 0. Player should stand still.
                this.IsFrozen = true;
            }
        }

        /// <summary>
        /// Make it complete a full animation in a certain amount of seconds.
        /// E.g. the cloud animation which travels 100% in 3 seconds.
        /// </summary>
        public void SetPeriod(float seconds)
        {
            // Example: 8 frames in 2 seconds gives 4 fps and a frame length of 0.25 s; zero
            // seconds freezes playback.
            if (seconds != 0)
            {
                float targetFrameRate = Animation.FramesCount / seconds;
                this.actualFrameLength = 1 / targetFrameRate;
                this.IsFrozen = false;
            }
            else
            {
                this.IsFrozen = true;
            }
        }

        /// <summary>
        /// Multiplies the current frame length rather than setting it, so repeated calls compound
        /// until ResetFramerate. Example: 8 frames at 8 fps take 1 s; asking for 2 s doubles the
        /// frame length from 0.125 to 0.25.
        /// </summary>
        public void SetAnimSpeedToSeconds(float seconds)
        {
            //Original seconds per animation
            float originalSeconds = Animation.FramesCount / Animation.BaseFramerate;

            //I want to do orig animation in taregt seconds.
            // therefore, frame rate must be modified with the coef
            float absoluteTargetSpeed = seconds / originalSeconds;
            
            //anim spped will be multiplied constantly by this
            this.actualFrameLength *= absoluteTargetSpeed;
        }

        public void ResetFramerate()
        {
            actualFrameLength = 1 / Animation.BaseFramerate;
        }

        public void Reset(int frameNo = 0)
        {
            // Wraps the start frame, so frame 9 of an 8-frame animation becomes 1.
            this.currentFrame = frameNo % Animation.FramesCount;
            this.ResetFramerate();
            this.timer = 0;
        }

        public void Update(float elapsedSeconds)
        {
            int totalFrames = Animation.FramesCount;

            IsEventFrame = false;
            EAnimationEventName eventName;

            if (!this.IsFrozen)
            {
                this.timer += elapsedSeconds;

                // At most one frame advances per call, and leftover time stays in the timer.
                // Example: length 0.1, timer 0.05, elapsed 0.3 advances once and leaves 0.25, so
                // the next call advances again even with zero elapsed.
                if (timer >= actualFrameLength)
                {
                    timer -= actualFrameLength;
                    currentFrame = (currentFrame + 1) % totalFrames;
                }

                eventName = this.Animation.FrameEvents[this.currentFrame];
                if (eventName != this.FrameEventName)
                {
                    this.IsEventFrame = true;
                    this.FrameEventName = eventName;
                }
            }


            // Frames run left to right, row by row, and this runs even when frozen. Example: 4
            // columns, 32x32 frames, padding 2, frame 5 gives row 1, column 1, and a rectangle at
            // (34, 34) sized 32x32, shifted by the SourceRect corner when one is set.
            int row = currentFrame / Animation.ColumnsCount;
            int column = currentFrame % Animation.ColumnsCount;
            Vector2 frameSize = Animation.FrameSize;
            Rectangle sourceRect;
            
            if (Animation.SourceRect == null)
            {
                this.CurrentSourceRect = new Rectangle((int)(column * (frameSize.X + Animation.Padding)), (int)(row * (frameSize.Y + Animation.Padding)), (int)frameSize.X, (int)frameSize.Y);
            }
            else
            {
                sourceRect = Animation.SourceRect.Value;
                this.CurrentSourceRect = new Rectangle(sourceRect.X + (int)(column * (frameSize.X + Animation.Padding)), sourceRect.Y + (int)(row * (frameSize.Y + Animation.Padding)), (int)frameSize.X, (int)frameSize.Y);
            }
        }
    }
}
