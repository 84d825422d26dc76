using System;

namespace Jalnonor.Games.Common.Input
{
    /// <summary>
    /// The values are single bits, so HasFlag(Drag) also holds for FreeDrag. 1 is not used.
    /// </summary>
    [Flags]
    public enum ChickenGestureType
    {
        None = 0,
        Tap = 2,
        Flick = 4,
        Drag = 8,
        AnytimeTap = 16,
        DoubleFlickPossible = 32,
        // XNA's names for the kinds of drag: the sensors that ask for them follow drags; a sensor made for FreeDrag
        // alone is a button's (the main menu's Start and Options), so it follows taps too
        FreeDrag = Drag | Tap,
        HorizontalDrag = Drag,
        VerticalDrag = Drag,
        DragComplete = Drag
    }
}
