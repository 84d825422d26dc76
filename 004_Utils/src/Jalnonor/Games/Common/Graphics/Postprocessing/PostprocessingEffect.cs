/*
 * Base for full-screen effects. LoadContent stores the device and creates one SpriteBatch shared
 * by every instance. Apply passes the input through unchanged, and Result keeps the last texture
 * returned.
 */
namespace Jalnonor.Games.Common.Graphics.Postprocessing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class PostprocessingEffect
    {
        protected static SpriteBatch spriteBatch;
        protected GraphicsDevice graphicsDevice;

        public Texture2D Result { get; set; }

        public virtual void LoadContent(GraphicsDevice graphicDevice)
        {
            // Only the first LoadContent creates the batch, and it is bound to that call's device.
            if(spriteBatch == null)
            {
                spriteBatch = new SpriteBatch(graphicDevice);
            }

            this.graphicsDevice = graphicDevice;
        }

        public virtual Texture2D Apply(Texture2D input, float elapsedSeconds, Matrix viewMatrix)
        {
            Result = input;
            return Result;
        }
    }
}
