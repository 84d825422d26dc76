/*
 * Stages of a result count: still counting, goal reached, result reached.
 */
namespace Chicken.Experiments.ResultAnimations
{
    public enum ResultCountState
    {
        Counting = 0, ReachedGoal, ReachedResult,
    }
}
