/*
 * Accelerating variant whose update handles walls and steering but never switches to decelerating
 * on a screen touch.
 */
using Microsoft.Xna.Framework;

namespace Chicken.States.InAir
{
    public class WetAccelerating : Accelerating
    {
        #region Overrides of InAir

        public override bool Update(GameTime time)
        {
            bool cancel = HandleWallCollision(time);

            if (cancel)
                return true;

            ApplyHorizontalAirSpeed(time);

            return false;
        }

        #endregion
    }
}
