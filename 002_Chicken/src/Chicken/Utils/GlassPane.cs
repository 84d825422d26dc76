/*
 * Tints the back buffer by drawing a quad, built from the sheet's "Blank" sprite and scaled by
 * (480, 800), inside its own alpha-blended sprite batch. The overloads differ in the sprite drawn
 * or the camera used.
 */
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;

namespace Chicken.Utils
{
    public class GlassPane
    {
        private StaticSprite _blank;

        public GlassPane(ISpriteSheet sheet)
        {
            Rectangle rect = sheet.GetRectangle("Blank").WithoutBorders();
            _blank = sheet.GetSprite("Blank", rect);
            _blank.Scale = new Vector2(480, 800);
        }

        public void FadeToBlack(float alpha)
        {
            // Color.Black times alpha scales every channel, so under AlphaBlend an alpha of 0.5
            // darkens the scene by half.
            FadeBackBufferToColor(Color.Black * alpha);
        }

        public void FadeBackBufferToColor(Color color)
        {
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera.NoCamera);
            _blank.Color = color;
            Renderer.DrawGraphics(_blank);
            Renderer.EndBatch();
        }

        public void FadeBackBufferToColor(Color color, StaticSprite replacement)
        {
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera.NoCamera);
            _blank.Color = color;
            // Draws the supplied sprite instead of the blank quad; the color is only applied to
            // the blank sprite.
            Renderer.DrawGraphics(replacement);
            Renderer.EndBatch();
        }

        public void FadeBackBufferToColor(Color color, Camera camera)
        {
            // Same as the first overload, but drawn under the given camera instead of
            // Camera.NoCamera.
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, camera);
            _blank.Color = color;
            Renderer.DrawGraphics(_blank);
            Renderer.EndBatch();
        }
    }
}
