/*
 * Animation kinds: default, plus decelerate, acceleration, sliding and hanging.
 */
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Player
{
    public enum EAnimationType
    {
        Default = 0,Decelerate,Acceleration,Sliding,Hanging
    }
}
