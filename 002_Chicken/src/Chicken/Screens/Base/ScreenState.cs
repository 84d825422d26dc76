/*
 * Screen lifecycle: transitioning on, active, transitioning off, hidden.
 */
namespace Chicken.Screens.Base
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
