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
        AnytimeTap = 16,
        DoubleFlickPossible = 32,
        // XNA's names for the kinds of drag: the sensors that ask for them follow drags
        FreeDrag = Drag,
        HorizontalDrag = Drag,
        VerticalDrag = Drag,
        DragComplete = Drag
    }
}
