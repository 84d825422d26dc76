/*
 * A render element with a fixed texture and default draw settings: white tint, zero origin and
 * rotation, unit scale and full alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Common.Rendering
{
    public class StaticSprite : RenderElement2D
    {
        public StaticSprite()
            : this(null, null)
        {
        
        }

        /// <summary>
        /// Chains to the main constructor, then sets the flip effect.
        /// </summary>
        public StaticSprite(Texture2D texture, SpriteEffects spriteEffect)
            : this(texture, null)
        {
            SpriteEffects = spriteEffect;
        }

        public StaticSprite(Texture2D texture, Rectangle? sourceRect = null)
        {
            this.CurrentTexture = texture;
            this.Color = Color.White;
            this.Origin = Vector2.Zero;
            this.Rotation = 0.0f;
            this.Position = new Vector2(0, 0);
            this.Scale = Vector2.One;
            this.SourceRect = sourceRect;
            this.Alpha = 1.0f;
        }

        /// <summary>
        /// Starts from a blank sprite and leaves copying the state to CopyFields.
        /// </summary>
        public override RenderElement2D Clone()
        {
            var result = new StaticSprite();
            CopyFields(result);

            return result;
        }
    }
}
