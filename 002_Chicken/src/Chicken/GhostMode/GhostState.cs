/*
 * Containers for the five recorded ghost tracks. MutableGhostState holds growable lists that
 * recording appends to; ToGhostState copies them into the fixed-array GhostState used for
 * playback. GhostStateIndices keeps one cursor per track, such as the index that ReplayPosition
 * returns and takes back on the next frame.
 */
using System.Collections.Generic;
using Chicken.Extensions;

namespace Chicken.GhostMode
{
    /// <summary>
    /// One replay cursor per track, since each track has its own number of states and advances
    /// independently.
    /// </summary>
    public struct GhostStateIndices
    {
        public int PositionStateIndex;
        public int ScaleStateIndex;
        public int AnimationIdStateIndex;
        public int DirectionStateIndex;
        public int RotationStateIndex;

        /// <summary>
        /// True only when every cursor is at the first state, for example right after Reset.
        /// </summary>
        public bool AreAllZero()
        {
            return PositionStateIndex == 0 &&
                ScaleStateIndex == 0 &&
                AnimationIdStateIndex == 0 &&
                DirectionStateIndex == 0 &&
                RotationStateIndex == 0;
        }

        internal void Reset()
        {
            PositionStateIndex = 0;
            ScaleStateIndex = 0;
            AnimationIdStateIndex = 0;
            DirectionStateIndex = 0;
            RotationStateIndex = 0;
        }
    }

    public class GhostState
    {
        public PositionState[] PositionStates;
        public ScaleState[] ScaleStates;
        public AnimationIdState[] AnimationIdStates;
        public DirectionState[] DirectionStates;
        public RotationState[] RotationStates;
    }

    public class MutableGhostState
    {
        public List<PositionState> PositionStates;
        public List<ScaleState> ScaleStates;
        public List<RotationState> RotationStates;
        public List<AnimationIdState> AnimationIdStates;
        public List<DirectionState> DirectionStates;

        /// <summary>
        /// Pre-sizes the lists, position at 5000 and the others at 1000, so a recording of typical
        /// length does not keep reallocating while frames are being captured.
        /// </summary>
        public static MutableGhostState CreateWithAllocatedCapacity()
        {
            var recStates = new MutableGhostState
            {
                PositionStates = new List<PositionState>(5000),
                RotationStates = new List<RotationState>(1000),
                ScaleStates = new List<ScaleState>(1000),
                AnimationIdStates = new List<AnimationIdState>(1000),
                DirectionStates = new List<DirectionState>(1000)
            };
            return recStates;
        }

        public static MutableGhostState CreateWithNoPreallocatedCapacity()
        {
            var recStates = new MutableGhostState
            {
                PositionStates = new List<PositionState>(),
                ScaleStates = new List<ScaleState>(),
                RotationStates = new List<RotationState>(),
                AnimationIdStates = new List<AnimationIdState>(),
                DirectionStates = new List<DirectionState>(),
            };
            return recStates;
        }

        /// <summary>
        /// Empties the lists but keeps their allocated capacity for the next recording.
        /// </summary>
        public void Clear()
        {
            PositionStates.Clear();
            ScaleStates.Clear();
            RotationStates.Clear();
            AnimationIdStates.Clear();
            DirectionStates.Clear();
        }

        /// <summary>
        /// List.ToArray copies, so later appends or a Clear on this object do not change the
        /// returned GhostState.
        /// </summary>
        public GhostState ToGhostState()
        {
            var result = new GhostState
            {
                PositionStates = PositionStates.ToArray(),
                ScaleStates = ScaleStates.ToArray(),
                RotationStates = RotationStates.ToArray(),
                AnimationIdStates = AnimationIdStates.ToArray(),
                DirectionStates = DirectionStates.ToArray()
            };
            return result;
        }

        /// <summary>
        /// Each value is the index of the last recorded state, or -1 for a track that is still
        /// empty.
        /// </summary>
        public GhostStateIndices GetCurrentIndices()
        {
            return new GhostStateIndices
            {
                PositionStateIndex = PositionStates.Count - 1,
                DirectionStateIndex = DirectionStates.Count - 1,
                RotationStateIndex = RotationStates.Count - 1,
                ScaleStateIndex = ScaleStates.Count - 1,
                AnimationIdStateIndex = AnimationIdStates.Count - 1,
            };
        }

        /// <summary>
        /// The latest tick across all tracks, taken from the last entry of each list, since states
        /// are appended in time order.
        /// </summary>
        public long GetMaxTicks()
        {
            return ChickenMathHelper.Max(
                PositionStates.FastLast().Ticks,
                DirectionStates.FastLast().Ticks,
                RotationStates.FastLast().Ticks,
                ScaleStates.FastLast().Ticks,
                AnimationIdStates.FastLast().Ticks);
        }
    }
}
