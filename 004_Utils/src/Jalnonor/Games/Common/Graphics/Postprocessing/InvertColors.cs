/*
 * Inverts an input texture by drawing it over a white off-screen target with reverse-subtract
 * blending, so each channel becomes its maximum minus its value. LoadContent sizes the target from
 * the viewport, and Apply returns that target as Result.
 */
namespace Jalnonor.Games.Common.Graphics.Postprocessing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class InvertColors : PostprocessingEffect
    {
        private RenderTarget2D buffer;
        private BlendState blendState;

        public InvertColors()
        {
            blendState = new BlendState();

            // The result is destination*One - source*One. With the white clear this is 255 - c, so
            // (200, 50, 0) becomes (55, 205, 255). Alpha follows the same rule, so a fully opaque
            // pixel ends with alpha 0.
            blendState.ColorBlendFunction = BlendFunction.ReverseSubtract;
            blendState.AlphaBlendFunction = BlendFunction.ReverseSubtract;

            blendState.AlphaSourceBlend =
            blendState.ColorSourceBlend = Blend.One;
            blendState.AlphaDestinationBlend =
            blendState.ColorDestinationBlend = Blend.One;
        }

        public override void LoadContent(GraphicsDevice graphicDevice)
        {
            base.LoadContent(graphicDevice);

            buffer = new RenderTarget2D(graphicDevice, graphicDevice.Viewport.Width, graphicDevice.Viewport.Height);
        }

        public override Texture2D Apply(Texture2D input, float elapsedSeconds, Matrix viewMatrix)
        {
            graphicsDevice.SetRenderTarget(buffer);
            graphicsDevice.Clear(Color.White);

            spriteBatch.Begin(SpriteSortMode.Deferred, blendState);
            spriteBatch.Draw(input, Vector2.Zero, Color.White);
            spriteBatch.End();

            graphicsDevice.SetRenderTarget(null);

            this.Result = buffer;

            return this.buffer;
        }
    }
}
