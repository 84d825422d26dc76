/*
 * Player movement states, including dead and pillow landing.
 */
namespace Chicken.Player
{
    public enum EStateType
    {
        NeutralFalling = 0, Hanging, Accelerating, Decelerating, Sliding, Dead, PillowLanding
    }
}
