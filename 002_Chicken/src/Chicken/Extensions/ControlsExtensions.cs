/*
 * Extension helpers that turn 2D controls into integer rectangles, test them against a rectangle
 * or a camera-shifted viewport, and scale render elements to fit a size.
 */
using System;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Extensions
{
    public static class ControlsExtensions
    {
        static int Ceil(float val)
        {
            return (int)Math.Ceiling(val);
        }

        /// <summary>
        /// Position and size are rounded up, grown by padding on every side and shifted by offset.
        /// Example: position (10.2, 5), size (20, 8.5) and padding 2 give the rectangle (9, 3, 24,
        /// 13).
        /// </summary>
        public static Rectangle Bounds(this IAm2D control, Point offset = new Point(), int padding = 0)
        {
            var position = control.Position;
            var bounds = new Rectangle(
                Ceil(position.X) - padding + offset.X,
                Ceil(position.Y) - padding + offset.Y,
                Ceil(control.Size.X) + 2 * padding,
                Ceil(control.Size.Y) + 2 * padding
                );

            return bounds;
        }

        public static bool IntersectsRectangle(this IAm2D control, Rectangle rectangle)
        {
            return Bounds(control).Intersects(rectangle);
        }

        /// <summary>
        /// The control is shifted by the negative camera position plus the viewport origin and
        /// grown by slack before it is tested against viewport.Bounds.
        /// </summary>
        public static bool IsInViewport(this IAm2D control, Camera camera, Viewport viewport, int slack)
        {
            var bounds = viewport.Bounds;
            var offset = new Point((int)-camera.Position.X + bounds.X,
                (int)-camera.Position.Y + bounds.Y);

            bounds.X = bounds.Y = 0;

            return Bounds(control, offset, slack).Intersects(viewport.Bounds);
        }

        /// <summary>
        /// Applies one uniform scale so the larger side equals size. Example: 200x100 with size 50
        /// scales by 0.25 to 50x25.
        /// </summary>
        public static void ScaleMaxDimTo(this RenderElement2D re, float size)
        {
            float scaleF = Math.Min(size / re.UnscaledSize.X, size / re.UnscaledSize.Y);
            re.Scale  = new Vector2(scaleF, scaleF);
        }
    }
}
