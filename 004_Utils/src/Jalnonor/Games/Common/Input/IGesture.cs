/*
 * Declares the gesture type flags and the position that every gesture exposes.
 */
using System;
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Common.Input
{
    public interface IGesture
    {
        ChickenGestureType Type { get; }
        Vector2 Position {get;}
    }
}
