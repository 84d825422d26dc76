/*
 * Adds a stack of StaticSprite values to a body-holding object.
 */
using Jalnonor.Games.Common.Rendering;

namespace Chicken
{
    public abstract class ThingWithBodyAndSprite : ThingWithBody
    {
        public ValueStack<ValueItemId, StaticSprite> Sprite;
    }
}
