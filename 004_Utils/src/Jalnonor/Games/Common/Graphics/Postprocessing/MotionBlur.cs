/*
 * Builds a trailing image by adding each new frame to a tinted, transformed copy of the previous
 * result, alternating between two preserved render targets. LoadContent must run before Apply,
 * because it creates both targets and the shared sprite batch. Each Apply writes into the current
 * target and reads the other as history. It then stores the written target in Result, remembers
 * the view matrix and swaps targets for the next call. Clear only sets a flag, so the next Apply
 * skips the history.
 */
namespace Jalnonor.Games.Common.Graphics.Postprocessing
{
    using Jalnonor.Games.Common.Graphics;
    using Jalnonor.Games.Common.Graphics.VertexGrids;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public class MotionBlur : PostprocessingEffect
    {
        private RenderTarget2D[] buffers;
        private int currentTargetBuffer;
        private BlendState blendState;
        private int width;
        private int height;
        private Matrix oldViewMatrix;

        public Color AttenuationColor { get; set; }
        public Color Tint { get; set; }

        public MotionBlur(int bufferWidth, int bufferHeight, Color attenuationColor)
        {
            width = bufferWidth;
            height = bufferHeight;
            AttenuationColor = attenuationColor;
            this.SetAttenuationColor(attenuationColor);
            currentTargetBuffer = 0;
            Tint = Color.White;
        }

        /// <summary>
        /// Alternates the write index 0, 1, 0, and so on. The history read always uses the other
        /// index.
        /// </summary>
        protected void SwapBuffers()
        {
            currentTargetBuffer = (currentTargetBuffer + 1) % 2;
        }

        public void SetAttenuationColor(Color attenuationColor)
        {
            // Both draws in Apply add onto the target at full weight. The history is faded by the
            // AttenuationColor tint passed to Draw.
            blendState = new BlendState();
            blendState.ColorBlendFunction = BlendFunction.Add;
            blendState.BlendFactor = attenuationColor;
            blendState.AlphaSourceBlend =
            blendState.ColorSourceBlend = Blend.One;
            blendState.AlphaDestinationBlend =
            blendState.ColorDestinationBlend = Blend.One;
        }

        private bool isFirstTime = true;

        public void Clear()
        {
            isFirstTime = true;
        }

        public override void LoadContent(GraphicsDevice graphicDevice)
        {
            base.LoadContent(graphicDevice);

            buffers = new RenderTarget2D[2];
            buffers[0] = new RenderTarget2D(graphicDevice, width, height, false, SurfaceFormat.Color, DepthFormat.None, 1, RenderTargetUsage.PreserveContents);
            buffers[1] = new RenderTarget2D(graphicDevice, width, height, false, SurfaceFormat.Color, DepthFormat.None, 1, RenderTargetUsage.PreserveContents);
        }

        public override Texture2D Apply(Texture2D input, float elapsedSeconds, Matrix viewMatrix)
        {
            graphicsDevice.SetRenderTarget(buffers[currentTargetBuffer]);

            this.graphicsDevice.BlendState = blendState;

            graphicsDevice.Clear(Color.Transparent);

            // Together with the inversion on the next line, this evaluates to viewMatrix *
            // Matrix.Invert(oldViewMatrix). That product is the sprite transform for the history
            // draw.
            var velocityMatrix = oldViewMatrix * Matrix.Invert(viewMatrix);

            velocityMatrix = Matrix.Invert(velocityMatrix);

            // On the first call, oldViewMatrix is still the default matrix and the other target
            // has never been written. After Clear the history is dropped the same way. In both
            // cases only the input is drawn.
            if (isFirstTime == true)
            {
                isFirstTime = false;
            }
            else
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, blendState, null, null, null, null, velocityMatrix);

                // With an attenuation of about 0.5 per channel and a still camera, a constant
                // input c settles where x = 0.5x + 0.5c, that is x = c.
                spriteBatch.Draw(buffers[1 - currentTargetBuffer], new Rectangle(0, 0, width, height), AttenuationColor);

                spriteBatch.End();
            }

            spriteBatch.Begin(SpriteSortMode.Deferred, blendState);

            spriteBatch.Draw(input, new Rectangle(0, 0, width, height), Tint * .5f);

            spriteBatch.End();

            graphicsDevice.SetRenderTarget(null);

            this.Result = buffers[currentTargetBuffer];

            // The view is stored only after drawing, so the next call works against this frame's
            // view. The swap happens after Result is set, so Result names the target just written.
            oldViewMatrix = viewMatrix;
            this.SwapBuffers();

            return this.Result;
        }
    }
}
