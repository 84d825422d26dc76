/*
 * Zooms an input around Center by layering three scaled copies into a fixed 480×800 target that
 * has no alpha channel. LoadContent creates the target, and Apply returns it as Result.
 */
namespace Jalnonor.Games.Common.Graphics.Postprocessing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class RadialBlur : PostprocessingEffect
    {
        private RenderTarget2D buffer;
        private BlendState blendState;

        public Vector2 Center { get; set; }

        public float Distance { get; set; }

        public RadialBlur()
        {
            blendState = new BlendState();

            blendState.ColorBlendFunction = BlendFunction.Add;
            blendState.BlendFactor = new Color(.5f, .5f, .5f, .5f);

            blendState.AlphaSourceBlend =
            blendState.ColorSourceBlend = Blend.BlendFactor;
            blendState.AlphaDestinationBlend =
            blendState.ColorDestinationBlend = Blend.BlendFactor;
        }

        public override void LoadContent(GraphicsDevice graphicDevice)
        {
            base.LoadContent(graphicDevice);

            buffer = new RenderTarget2D(graphicDevice, 480, 800, false, SurfaceFormat.Bgr565, DepthFormat.None);
        }

        public override Texture2D Apply(Texture2D input, float elapsedSeconds, Matrix viewMatrix)
        {
            spriteBatch.GraphicsDevice.SetRenderTarget(buffer);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Copies use scale 1 + i * Distance / 2 for i = 0 to 2. Distance 0.2 gives scales 1,
            // 1.1 and 1.2.
            float scale = this.Distance / 2f;

            for (int i = 0; i <= 2; ++i)
            {
                float d = i * scale + 1;

                // Weights 1, 0.5 and 0.25 under alpha blending mix an opaque input as 0.375 of the
                // first copy, 0.375 of the second and 0.25 of the third.
                float blend = 1f;
                if (i != 0)
                {
                    blend = .5f / i;
                }

                // Center serves as both position and origin, so the scaling keeps that point
                // fixed.
                spriteBatch.Draw(input, this.Center, null, Color.White * blend, 0, this.Center, d, SpriteEffects.None, 0);
            }

            spriteBatch.End();

            spriteBatch.GraphicsDevice.SetRenderTarget(null);

            Result = buffer;

            return Result;
        }
    }
}
