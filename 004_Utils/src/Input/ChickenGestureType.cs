using System;

namespace Jalnonor.Games.Common.Input
{
    [Flags]
    public enum ChickenGestureType
    {
        None = 0,
        Tap = 2,
        Flick = 4,
        Drag = 8,
        AnytimeTap = 16
    }
}
