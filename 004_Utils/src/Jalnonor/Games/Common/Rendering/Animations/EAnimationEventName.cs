/*
 * Lists named animation events; None is zero and each later name counts up from one.
 */
namespace Jalnonor.Games.Common.Rendering.Animations
{
    public enum EAnimationEventName
    {
        None = 0,
        AnimationEnd,
        AnimationStart,
        AttackPeak,
        Step,
        Stop,
        ResetToFirst,
        ShurikenHasBeenThrownEvent
    }
}
