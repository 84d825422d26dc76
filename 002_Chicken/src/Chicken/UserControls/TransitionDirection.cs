/*
 * Direction as a signed unit, +1 or -1, so casting it can scale a step.
 */
namespace Chicken.UserControls
{
    public enum TransitionDirection
    {
        Forward = 1,Backward = -1
    }
}
