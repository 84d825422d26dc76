using Jalnonor.Games.Common.Graphics.VertexGrids;
using Jalnonor.Games.Common.Graphics.Postprocessing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Jalnonor.Games.Common.Rendering
{
    /// <summary>
    /// Draws a texture mapped onto a deformable grid and chains texture effects. Both use the frame
    /// time and matrix given to SetupFrame.
    /// </summary>
    public class Postprocessor
    {
        private GraphicsDevice graphicsDevice;
        private GridVertexPositionColorTexture postprocessingGrid;
        private BasicEffect basicEffect;

        private Matrix viewMatrix;
        private float elapsedSeconds;

        public Postprocessor(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            this.basicEffect = new BasicEffect(graphicsDevice);
            // Orthographic 480 by 800 space with y growing downward: top is 0, bottom is 800.
            this.basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0f, 480f, 800f, 0f, 0f, 100f);
            this.basicEffect.TextureEnabled = true;

            this.postprocessingGrid = new GridVertexPositionColorTexture();
            // 24 × 20 = 480 and 40 × 20 = 800, the same extent as the projection.
            this.postprocessingGrid.BuildGeometry(24, 40, Vector2.One * 20f);
        }

        /// <summary>
        /// Used to setup the elapsed frame time and an extra matrix that will be send to the shaders.
        /// </summary>
        /// <param name="elapsedSeconds">Elapsed frame time</param>
        /// <param name="viewMatrix">The matrix that is send to the shaders AFTER the grid matrix.</param>
        public void SetupFrame(float elapsedSeconds, Matrix viewMatrix)
        {
            // Call once per frame before applying effects. Otherwise they get the previous frame's
            // time and matrix.
            this.elapsedSeconds = elapsedSeconds;
            this.viewMatrix = viewMatrix;
        }

        /// <summary>
        /// A clean up function
        /// </summary>
        public void ResetGrid()
        {
            postprocessingGrid.ResetUVs();
        }

        /// <summary>
        /// Distort the grid using a number of effects. Apply all effects in order.
        /// </summary>
        /// <param name="effect">The effect to be applied.</param>
        public void ApplyGridEffect(Graphics.VertexGrids.GridEffect effect)
        {
            // All effects work on the one shared grid, so later effects see the grid as earlier
            // ones left it.
            effect.Apply(postprocessingGrid, this.elapsedSeconds, this.viewMatrix);
        }

        /// <summary>
        /// Draws the screen mapped to the grid to the screen.
        /// </summary>
        public void DrawWithGridEffects()
        {
            // Applies no effect pass itself and relies on one already applied on the device.
            postprocessingGrid.Draw(this.graphicsDevice);
        }

        /// <summary>
        /// Draws the screen mapped to the grid to the screen. Uses the specified shader resource view for the screen.
        /// </summary>
        /// <param name="texture">The texture view.</param>
        public void DrawWithGridEffects(Texture2D texture)
        {
            basicEffect.Texture = texture;
            // Only the first pass is applied.
            basicEffect.CurrentTechnique.Passes[0].Apply();
            postprocessingGrid.Draw(this.graphicsDevice);
        }

        /// <summary>
        /// Postprocessing effects
        /// </summary>
        /// <returns>The texture on which the effect was applied on.</returns>
        public Texture2D ApplyEffect(PostprocessingEffect effect, Texture2D texture)
        {
            return effect.Apply(texture, this.elapsedSeconds, this.viewMatrix);
        }
    }
}
