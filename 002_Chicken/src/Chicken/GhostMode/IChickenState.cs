/*
 * Snapshot contract: records a falling object's state against a reference time and checkpoint
 * position, restores it onto a target, and carries ticks.
 */
using System;
using Microsoft.Xna.Framework;

namespace Chicken.GhostMode
{
    public interface IChickenState
    {
        void Restore(IFallieLikeThing target);
        void Record( IFallieLikeThing source, TimeSpan referenceTime, Vector2 lastCheckpointPosition);

        long Ticks { get; set; }
    }
}
