/*
 * Event payload carrying one gesture of a type that implements IGesture.
 */
using System;
using Jalnonor.Games.Common.Input;

namespace Chicken.UserControls
{
    public class TouchEventArgs<T> : EventArgs
        where T: IGesture
    {
        public T Gesture;
    }
}
