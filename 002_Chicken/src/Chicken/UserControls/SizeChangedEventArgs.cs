/*
 * Carries the resized control along with its size before and after the change.
 */
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.UserControls
{
    public class SizeChangedEventArgs : EventArgs
    {
        public IControl Control;
        public Vector2 OldSize;
        public Vector2 NewSize;
    }
}
