using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering.StaticSpriteTransitions;
using Jalnonor.Games.Common.Debugging;
using Jalnonor.Games.Common.Debugging.Logging;
using Jalnonor.Games.Jalnonor5.Utils;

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
