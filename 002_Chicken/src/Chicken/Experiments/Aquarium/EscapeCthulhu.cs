/*
 * A variant of Escape whose chaser is an animated Cthulhu sprite instead of the scientist. The
 * animation is built from the sheet's "Cthulhu" texture and rectangle and turned a quarter circle.
 * It is then wrapped in a FreeFollower that uses the same first two tuning values as Escape's
 * scientist, with 0.8 instead of 0.4 as the last.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Textures;
using Chicken.Experiments.Physics;
using Chicken.Extensions;


namespace Chicken.Experiments.Aquarium
{
    class EscapeCthulhu : Escape
    {
        public EscapeCthulhu(IChunkConfigProducer iccp)
            : base(iccp)
        {
        }

        protected override FreeFollower CreateFreeFollower(ISpriteSheet sheet)
        {
            Rectangle rect = sheet.GetRectangle("Cthulhu");
            var animationSettings = new AnimationSettings(2, 4, 7, 12, 0, Vector2.Zero, rect);
            var animation = new Animation(sheet.GetTexture("Cthulhu"), animationSettings);
            var animationState = new AnimationState(animation);

            var animSprite = new AnimatedSprite();
            animSprite.LoadContent(animationState);

            // Rotate this to face right.
            animSprite.Rotation += MathHelper.PiOver2;
            
            return new FreeFollower(animSprite, 4.5f, 0.01f, 0.8f);
        }
    }
}
