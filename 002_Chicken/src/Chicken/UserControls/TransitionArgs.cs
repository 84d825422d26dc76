/*
 * Carries PageFlipper's TransitionEnded data: previous page, new page and direction.
 */
using System;

namespace Chicken.UserControls
{
    internal class TransitionArgs : EventArgs
    {
        public int OldPage;
        public int NewPage;
        public TransitionDirection Direction;
    }
}
