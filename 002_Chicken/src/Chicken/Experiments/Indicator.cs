/*
 * Visibility states of an indicator, including transitions in and out between Visible and Hidden.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments
{
    enum EIndicatorState
    {
        Visible = 0,
        Hidden,
        TransitioningIn,
        TransitiongOut,
    }
}
