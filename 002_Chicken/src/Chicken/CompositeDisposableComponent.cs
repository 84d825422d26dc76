/*
 * Per-frame component contract: update, draw behind, and removal with destruction.
 */
using Microsoft.Xna.Framework;

namespace Chicken
{
    public interface IComponent
    {
        void Update(GameTime time);
        void DrawBehind(GameTime time);
        void RemoveAndDestroy();
    }
}
