/*
 * Carries the sprite-sheet layout, timing and offset values that Animation's constructor takes to
 * work out frame sizes and per-frame events; it holds data and computes nothing.
 */
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Rendering.Animations
{
    public struct AnimationSettings
    {
        public int Columns;
        public int Rows;
        public int FrameCount;
        public float BaseFramerate;
        public float HorizontalPixelsPerSecond;
        public Vector2 Offset;
        public Rectangle? SourceRect;
        public int Padding;

        /// <summary>
        /// Passes no SourceRect and zero padding, so frames are cut from the whole texture with no
        /// gap between them.
        /// </summary>
        public AnimationSettings(int columns, int rows, int framesCount, float baseFramerate, float horizontalPixelsPerSecond, Vector2 offset)
            : this(columns, rows, framesCount, baseFramerate, horizontalPixelsPerSecond, offset, null, 0)
        {
        }

        public AnimationSettings(int columns, int rows, int framesCount, float baseFramerate, float horizontalPixelsPerSecond, Vector2 offset, Rectangle? sourceRect, int padding = 0)
        {
            Columns = columns;
            Rows = rows;
            FrameCount = framesCount;
            BaseFramerate = baseFramerate;
            HorizontalPixelsPerSecond = horizontalPixelsPerSecond;
            Offset = offset;
            SourceRect = sourceRect;
            Padding = padding;
        }
    }
}
