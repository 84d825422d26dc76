/*
 * Declares a control with a position and size that updates, draws and handles input each frame,
 * and has a settable alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Input;

namespace Jalnonor.Games.Common.UserControls
{
    public interface IControl : IAm2D, IHavePosition
    {
        void Update(GameTime time);
        void Draw(GameTime time);
        void HandleInput(InputState input);

        float Alpha { get; set; }
    }
}
