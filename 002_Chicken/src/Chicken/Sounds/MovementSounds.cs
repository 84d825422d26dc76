/*
 * Per-state sound identifiers: loops for the movement states, plus a death sound.
 */
namespace Chicken.Sounds
{
        public enum StateSounds
        {
            NeutralLoop = 0,
            HangingLoop,
            AcceleratingLoop,
            DeceleratingLoop,
            SlidingLoop,
            Death
        }
}
