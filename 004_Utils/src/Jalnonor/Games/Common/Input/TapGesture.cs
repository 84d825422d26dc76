/*
 * Holds a tap's type and the point where the finger first went down, as ChickenGestures fills
 * them.
 */
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Input
{
    public class TapGesture : IGesture
    {
        public ChickenGestureType Type { get; private set; }
        public Vector2 Position { get; private set; }

        public TapGesture(ChickenGestureType type, Vector2 position)
        {
            Type = type;
            Position = position;
        }
    }
}
