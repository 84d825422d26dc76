/*
 * Accelerating variant whose update only handles wall hits and horizontal steering, so touching
 * the screen never starts decelerating.
 */
using Chicken.States.InAir;
using Microsoft.Xna.Framework;

namespace Chicken.States.Special
{
    class NoDecelerating : Accelerating
    {
        public override bool Update(GameTime time)
        {
            bool cancel = HandleWallCollision(time);

            if (cancel)
                return true;

            ApplyHorizontalAirSpeed(time);

            return false;
        }
    }
}
