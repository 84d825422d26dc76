/*
 * Scales each colour channel of an input texture by 1 + factor when the factor is positive, or by
 * 1 - |factor| otherwise, using only fixed-function blending. SetFactor rebuilds the blend state,
 * and LoadContent sizes an off-screen target to the viewport. Apply draws the input into that
 * target and stores the target in Result.
 */
namespace Jalnonor.Games.Common.Graphics.Postprocessing
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class BrightnessChange : PostprocessingEffect
    {
        private RenderTarget2D buffer;
        private BlendState blendState;

        public BrightnessChange()
        {
            this.SetFactor(0);
        }

        public void SetFactor(float factor)
        {
            // Each call builds a new state, and Apply uses the one built last. Factor 0.5 gives
            // src*0.5 + white*src = 1.5*src. Factor -0.25 gives white*src - src*0.25 = 0.75*src.
            // Factor 0 leaves the input unchanged.
            blendState = new BlendState();

            if(factor > 0)
            {
                blendState.ColorBlendFunction = BlendFunction.Add;
                blendState.AlphaBlendFunction = BlendFunction.Add;
            }
            else
            {
                blendState.ColorBlendFunction = BlendFunction.ReverseSubtract;
                blendState.AlphaBlendFunction = BlendFunction.ReverseSubtract;
            }

            // Colour components saturate, so an absolute factor above 1 acts as 1.
            blendState.BlendFactor = Color.White * Math.Abs(factor);

            blendState.AlphaSourceBlend =
            blendState.ColorSourceBlend = Blend.BlendFactor;
            blendState.AlphaDestinationBlend =
            blendState.ColorDestinationBlend = Blend.SourceColor;
        }

        public override void LoadContent(GraphicsDevice graphicDevice)
        {
            base.LoadContent(graphicDevice);

            buffer = new RenderTarget2D(graphicDevice, graphicDevice.Viewport.Width, graphicDevice.Viewport.Height);
        }

        public override Texture2D Apply(Texture2D input, float elapsedSeconds, Matrix viewMatrix)
        {
            graphicsDevice.SetRenderTarget(buffer);
            // The white clear matters here. The destination term is the destination times the
            // source colour, and white makes that term equal to the source itself.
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
