/*
 * A recording of one attempt, tagged with a chunk index and drawn from a static pool. The pool
 * starts with five instances. New reuses one and clears its state, or allocates a new one when the
 * pool is empty. Dispose puts the instance back, so a disposed instance may be handed out again by
 * the next New.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Chicken.GhostMode
{
    public class GhostStateInCheckpoint : IDisposable
    {
        private static readonly Queue<GhostStateInCheckpoint> _ghostStateCache;

        public int Index;

        public MutableGhostState GhostState;
        public Vector2 EntranceVelocity;

        static GhostStateInCheckpoint()
        {
            _ghostStateCache = new Queue<GhostStateInCheckpoint>();
            for (int i = 0; i < 5; ++i)
                _ghostStateCache.Enqueue(new GhostStateInCheckpoint(0));
        }

        public static GhostStateInCheckpoint New(int index)
        {
            if (_ghostStateCache.Count > 0)
            {
                var ghostState = _ghostStateCache.Dequeue();
                ghostState.Index = index;
                ghostState.GhostState.Clear();
                return ghostState;
            }
            return new GhostStateInCheckpoint(index);
        }

        /// <summary>
        /// Public and parameterless, leaving Index at 0.
        /// </summary>
        public GhostStateInCheckpoint()
        {
            GhostState = MutableGhostState.CreateWithAllocatedCapacity();
        }

        GhostStateInCheckpoint(int index)
        {
            Index = index;
            GhostState = MutableGhostState.CreateWithAllocatedCapacity();
        }

        public void Dispose()
        {
            // Nothing is cleared here; New clears the state when the instance is reused.
            _ghostStateCache.Enqueue(this);
        }
    }
}
