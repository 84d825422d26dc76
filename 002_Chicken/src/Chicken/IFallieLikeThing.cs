/*
 * Positioned drawable state: animation id, sprite effects, rotation and scale, all settable.
 */
using Jalnonor.Games.Common;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken
{
    public interface IFallieLikeThing : IHavePosition
    {
        int AnimationId { get; set; }
        /// <summary>
        /// Flip flags, using the XNA SpriteEffects type.
        /// </summary>
        SpriteEffects SpriteEffects { get; set; }
        float ChickenGraphicsRotation { get; set; }
        float Scale { get; set; }
    }
}
