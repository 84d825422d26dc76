/*
 * Event data that carries only the cause of an obstacle's destruction.
 */
using System;

namespace Chicken.Obstacles
{
    public class ObstacleDestroyedEventArgs : EventArgs
    {
        public EDestructionCause DestructionCause;
    }
}
