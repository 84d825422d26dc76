/*
 * Gives controls empty Update, Draw and HandleInput methods and plain size, position and alpha
 * properties, so derived controls override only the members they need.
 */
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common;

namespace Chicken.UserControls
{
    public abstract class ControlBase : IControl
    {
        #region IControl Members

        public virtual void Update(GameTime time)
        {
        }

        public virtual void Draw(GameTime time)
        {

        }

        public virtual void HandleInput(InputState input)
        {
        }
        
        public virtual void HandleInput(InputState input, Camera camera)
        {
        }

        public virtual Vector2 Size { get; set; }
        public virtual Vector2 Position { get; set; }

        public virtual float Alpha { get; set; }
        #endregion
    }
}
