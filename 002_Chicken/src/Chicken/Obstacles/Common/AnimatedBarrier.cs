/*
 * A barrier whose two doors are three-frame animated sprites instead of static ones. It replaces
 * only door creation, and reports each door's frame size as its size. The base class's
 * positioning, sensor bodies and closing motion therefore run unchanged.
 */
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Common
{
    internal class AnimatedBarrier : Barrier
    {
        protected override void CreateDoors(out Vector2 sizeLeft, out Vector2 sizeRight)
        {
            AnimatedSprite left = GetDoor("AnimatedBarrierLeft", 3, 1, 3);
            AnimatedSprite right = GetDoor("AnimatedBarrierRight", 3, 1, 3);

            // The frame size, not the whole strip, is the door size the base class uses for
            // origins, body heights and offsets.
            sizeLeft = left.CurrentAnimation.Animation.FrameSize;
            sizeRight = right.CurrentAnimation.Animation.FrameSize;

            leftDoor = left;
            rightDoor = right;
            BgRenderElements.Add(leftDoor);
            BgRenderElements.Add(rightDoor);
        }

        AnimatedSprite GetDoor(string name, int col, int row, int total)
        {
            // Frames are cut from the named sprite-sheet rectangle, laid out as col columns by row
            // rows; here that is three across and one down.
            AnimationSettings ase = new AnimationSettings(col, row, total,
                                                          12, 0, Vector2.Zero,
                                                          Factory.SpriteSheet.GetRectangle(name)
                );
            Animation a = new Animation(Factory.SpriteSheet.GetTexture(name), ase);
            AnimationState state = new AnimationState(a);
            AnimatedSprite sprite = new AnimatedSprite();
            sprite.LoadContent(state);
            return sprite;
        }
    }
}
