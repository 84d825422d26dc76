/*
 * Button press states, with transition states between idle and pressed.
 */
namespace Chicken.UserControls.FancyButtons
{
    internal enum ButtonState
    {
        Idle, TransitioningToPressed,
        Pressed, TransitioningToIdle
    }
}
