/*
 * Keeps a drawable element's placement and look, and hands the element itself to
 * Renderer.DrawGraphics to be drawn. Size and bounds come from the source rectangle or the
 * texture, multiplied by Scale. Subclasses may override the virtual properties and the per-frame
 * methods. The GameTime Update only converts to seconds and calls the float overload.
 */
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Jalnonor.Games.Common.Rendering
{
    /// <summary>
    /// Base of everything drawn with a texture (or a font): where it is, how it is turned, scaled and tinted.
    /// Origin is in unscaled pixels, as SpriteBatch takes it.
    /// </summary>
    public abstract class RenderElement2D : IControl
    {
        /// <summary>
        /// CopyFields writes these backing fields directly, so the virtual setters overridden in
        /// subclasses are not run when copying.
        /// </summary>
        private Vector2 _position;
        private float _rotation;
        private Color _color = Color.White;
        private SpriteEffects _spriteEffects;

        public Vector2 Origin { get; set; }
        public Vector2 Scale { get; set; }
        public Vector2 Offset { get; set; }
        public Rectangle? SourceRect { get; set; }
        public Texture2D CurrentTexture { get; set; }

        protected RenderElement2D()
        {
            // A new element draws at its texture's own size and fully opaque.
            Scale = Vector2.One;
            Alpha = 1.0f;
        }

        public virtual Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public virtual float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public virtual Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual SpriteEffects SpriteEffects
        {
            get { return _spriteEffects; }
            set { _spriteEffects = value; }
        }

        public virtual Vector2 UnscaledSize
        {
            get
            {
                // A source rectangle takes precedence over the whole texture, so a sprite-sheet
                // frame measures as that frame only. With neither set, reading CurrentTexture's
                // size throws on null.
                if (SourceRect.HasValue)
                {
                    return new Vector2(SourceRect.Value.Width, SourceRect.Value.Height);
                }

                return new Vector2(CurrentTexture.Width, CurrentTexture.Height);
            }
        }

        public virtual Vector2 Size
        {
            // Scaling is per component: 64x32 at scale (0.5, 2) gives 32x64.
            get { return UnscaledSize * Scale; }
        }

        /// <summary>
        /// The screen rectangle covered by the element (rotation left aside).
        /// </summary>
        public virtual Rectangle GetBounds()
        {
            // Origin is in unscaled pixels, so it is scaled here. Position (100,100), origin
            // (32,16) and scale 2 give a top-left of (36,68) and a size of 128x64; the values are
            // truncated to whole pixels.
            var topLeft = Position - Origin * Scale;
            var size = Size;

            return new Rectangle((int)topLeft.X, (int)topLeft.Y, (int)size.X, (int)size.Y);
        }

        public virtual RenderElement2D Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the same texture object.
            return (RenderElement2D)MemberwiseClone();
        }

        /// <summary>
        /// Copies this element's fields into another one.
        /// </summary>
        public void CopyFields(RenderElement2D other)
        {
            other._position = _position;
            other._rotation = _rotation;
            other._color = _color;
            other._spriteEffects = _spriteEffects;
            other.Origin = Origin;
            other.Scale = Scale;
            other.Offset = Offset;
            other.SourceRect = SourceRect;
            other.CurrentTexture = CurrentTexture;
            other.Alpha = Alpha;
        }

        /// <summary>
        /// Back to how it was made: fully opaque (screen transitions fade it).
        /// </summary>
        public virtual void SetInitialState()
        {
            Alpha = 1.0f;
        }

        #region IControl Members

        public float Alpha { get; set; }

        public virtual void Update(GameTime time)
        {
            // Subclasses only need to override the float overload to handle time.
            Update((float)time.ElapsedGameTime.TotalSeconds);
        }

        public virtual void Update(float elapsedSeconds)
        {
        }

        public virtual void Draw(GameTime time)
        {
            Renderer.DrawGraphics(this);
        }

        public virtual void HandleInput(InputState input)
        {
        }

        #endregion
    }
}
