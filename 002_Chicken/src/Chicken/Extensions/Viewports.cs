/*
 * Clips a viewport to the back buffer so that it covers at least one pixel inside it.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Extensions
{
    public static class Viewports
    {
        // Clips a single viewport to the screen area.
        public static Viewport ClipToScreen(this Viewport viewport)
        {
            GraphicsDevice gd = Renderer.Device;
            int backBufferWidth = gd.PresentationParameters.BackBufferWidth;
            int backBufferHeight = gd.PresentationParameters.BackBufferHeight;

            int minX = viewport.X;
            int minY = viewport.Y;
            int maxX = viewport.X + viewport.Width;
            int maxY = viewport.Y + viewport.Height;

            // The corners are clamped separately: min to the last valid pixel, max to 1..size. On
            // an 800-wide buffer, X = -10 with Width = 50 becomes 0..40, so Width is 40.
            minX = ChickenMathHelper.Clamp(minX, 0, backBufferWidth - 1);
            minY = ChickenMathHelper.Clamp(minY, 0, backBufferHeight - 1);
            maxX = ChickenMathHelper.Clamp(maxX, 1, backBufferWidth);
            maxY = ChickenMathHelper.Clamp(maxY, 1, backBufferHeight);

            // verific max - min
            maxX = Math.Max(maxX, minX + 1);
            // With the line above, this keeps at least one pixel. A viewport wholly right of an
            // 800-wide buffer gets minX 799 and maxX 800, so Width is 1.
            maxY = Math.Max(maxY, minY + 1);

            viewport.X = minX;
            viewport.Y = minY;
            viewport.Width = maxX - minX;
            viewport.Height = maxY - minY;

            return viewport;
        }
    }
}
