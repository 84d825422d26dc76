/*
 * Pixelates an input by shrinking it into a 120×200 target and stretching that back onto a 480×800
 * target with point sampling. Each small pixel therefore becomes a 4×4 block. The input is
 * stretched to the small size whatever its own size, and the output is always 480×800.
 */
namespace Jalnonor.Games.Common.Graphics.Postprocessing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Pixelate : PostprocessingEffect
    {
        private RenderTarget2D buffer;
        private RenderTarget2D smallBuffer;
        private SamplerState pointSampling;
        private SamplerState oldSamplerState;

        public override void LoadContent(GraphicsDevice graphicDevice)
        {
            base.LoadContent(graphicDevice);

            buffer = new RenderTarget2D(graphicDevice, 480, 800);
            smallBuffer = new RenderTarget2D(graphicDevice, 120, 200);

            // Clamp addressing keeps edge samples from wrapping to the opposite side of the
            // texture.
            pointSampling = new SamplerState();
            pointSampling.AddressU = TextureAddressMode.Clamp;
            pointSampling.AddressV = TextureAddressMode.Clamp;
            pointSampling.Filter = TextureFilter.Point;
        }

        public override Texture2D Apply(Texture2D input, float elapsedSeconds, Matrix viewMatrix)
        {
            graphicsDevice.SetRenderTarget(smallBuffer);
            graphicsDevice.Clear(Color.White);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            spriteBatch.Draw(input, new Rectangle(0, 0, smallBuffer.Width, smallBuffer.Height), Color.White);
            spriteBatch.End();

            graphicsDevice.SetRenderTarget(buffer);
            graphicsDevice.Clear(Color.White);

            // Immediate mode applies its states inside Begin. The sampler set just after Begin is
            // therefore the one used by the following Draw.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            oldSamplerState = graphicsDevice.SamplerStates[0];
            graphicsDevice.SamplerStates[0] = pointSampling;

            spriteBatch.Draw(smallBuffer, new Rectangle(0, 0, buffer.Width, buffer.Height), Color.White);

            spriteBatch.End();

            graphicsDevice.SetRenderTarget(null);

            // Restores the sampler saved above so that later drawing is not left on point
            // filtering.
            graphicsDevice.SamplerStates[0] = oldSamplerState;

            this.Result = buffer;

            return this.buffer;
        }
    }
}
