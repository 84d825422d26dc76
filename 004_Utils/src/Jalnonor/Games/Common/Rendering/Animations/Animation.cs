using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Common.Rendering.Animations
{
    /// <summary>
    /// Sprite-sheet animation: frame size, one event per frame, and playback settings.
    /// </summary>
    public class Animation
    {
        public float BaseFramerate { get; protected set; }
        public float HorizontalPixelsPerSecond { get; private set; }
        public Vector2 Origin { get; set; }
        public Vector2 Offset { get; private set; }
        public EAnimationEventName[] FrameEvents { get; private set; }

        public Texture2D Texture { get; private set; }
        public Vector2 FrameSize { get; private set; }
        public int RowsCount { get; private set; }
        public int ColumnsCount { get; private set; }
        public int FramesCount { get; private set; }

        public Rectangle? SourceRect { get; set; }
        public int Padding { get; set; }

        /// <summary>
        ///  Generate source rectangle based on animation settings
        /// </summary>
        /// <param name="framesTexture">The animation texture (spritation)</param>
        /// <param name="settings">Animation settings</param>
        public Animation(Texture2D framesTexture, AnimationSettings settings)
            : this(framesTexture, settings.Columns, settings.Rows, settings.FrameCount, settings.BaseFramerate, settings.HorizontalPixelsPerSecond, settings.Offset, settings.SourceRect, settings.Padding)
        {
        }

        /// <summary>
        ///  Generate source rectangle based on animation settings
        /// </summary>
        /// <param name="framesTexture">The animation texture (spritation)</param>
        public Animation(Texture2D framesTexture, int columns, int rows, int framesCount, float baseFramerate, float horizontalPixelsPerSecond, Vector2 offset)
            : this(framesTexture, columns, rows, framesCount, baseFramerate, horizontalPixelsPerSecond, offset, null, 0)
        {
        }

        /// <summary>
        /// Generate source rectangle based on animation settings
        /// </summary>
        /// <param name="framesTexture">The animation texture (spritation)</param>
        /// <param name="baseFramerate">>The rate at which we want to play the animation (FPS)</param>
        /// <param name="horizontalPixelsPerSecond">The number of pixels the sprite should travel in 1 second</param>
        /// <param name="offset"> Offsets the sprite's position. Useful when changing animation to compensate width/height difference.</param>
        public Animation(Texture2D framesTexture, int columns, int rows, int framesCount, float baseFramerate, float horizontalPixelsPerSecond, Vector2 offset, Rectangle? sourceRect, int padding = 0)
        {
            this.Texture = framesTexture;
            this.BaseFramerate = baseFramerate;
            this.HorizontalPixelsPerSecond = horizontalPixelsPerSecond;

            // This is integer division, so columns and rows must be non-zero. Example: a 256-pixel
            // texture with 4 columns and padding 2 gives frame width 62. A source rect replaces
            // the texture size as the area divided.
            if (sourceRect == null)
            {
                this.FrameSize = new Vector2(framesTexture.Width / columns - padding, framesTexture.Height / rows - padding);
            }
            else
            {
                this.FrameSize = new Vector2(sourceRect.Value.Width / columns - padding, sourceRect.Value.Height / rows - padding);
            }

            // Frame centre, for example 31 for width 62.
            this.Origin  = new Vector2(FrameSize.X/2, FrameSize.Y/2);
            this.Offset = offset;
            
            this.FramesCount = framesCount;

            // framesCount must be at least 1, or indexing the last frame throws.
            this.FrameEvents = new EAnimationEventName[framesCount];
            
            FrameEvents[framesCount - 1] = EAnimationEventName.AnimationEnd;
            // This is written after the end event, so with one frame, frame 0 carries only
            // AnimationStart.
            FrameEvents[0] = EAnimationEventName.AnimationStart;

            this.RowsCount = rows;
            this.ColumnsCount = columns;
            this.SourceRect = sourceRect;
            this.Padding = padding;
        }

        /// <summary>
        /// frameNo must be in 0..FramesCount-1. Writing frame 0 or the last frame replaces its
        /// start or end event.
        /// </summary>
        public void SetFrameEvent(int frameNo, EAnimationEventName eventName)
        {
            this.FrameEvents[frameNo] = eventName;
        }
    }
}
