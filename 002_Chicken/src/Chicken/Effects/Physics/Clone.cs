/*
 * Replays a recorded chicken run as a red-tinted copy that trails the live chicken by 0.4 seconds.
 * Each Update walks the position, direction, rotation, scale and animation state lists in the
 * tracker's MutableGhostState and applies every state whose time has been reached. Times count
 * from the tracker's ReferenceTime minus TimeDelayFromChicken. ReinitializeData jumps all five
 * read indices to the current time by search, while Update only moves them forward.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Screens.Gameplay;
using Chicken.GhostMode;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Chicken.Extensions;
using Chicken.Player;

namespace Chicken.Effects.Physics
{
    class Clone : IFallieLikeThing, IHavePosition
    {
        ChickenGraphics _chickenGraphics;
        public ChickenGraphics ChickenGraphics
        {
            get { return _chickenGraphics; }
        }

        /// <summary>
        /// True only when all five indices have reached their list counts, meaning nothing is left
        /// to replay; one list with unread states keeps it false.
        /// </summary>
        public bool StateIndexIsMaxed
        {
            get
            {
                MutableGhostState mgs = _tracker.MutableGhostState;
                return _indices.PositionStateIndex >= mgs.PositionStates.Count &&
                       _indices.DirectionStateIndex >= mgs.DirectionStates.Count &&
                       _indices.RotationStateIndex >= mgs.RotationStates.Count &&
                       _indices.AnimationIdStateIndex >= mgs.AnimationIdStates.Count &&
                       _indices.ScaleStateIndex >= mgs.ScaleStates.Count;
            }
        }

        private const float TimeDelay = 0.4f; //time since beginning of ghost mode to present spent in delay
        /// <summary>
        /// The same delay as a TimeSpan, subtracted from play time in both ReinitializeData and
        /// Update.
        /// </summary>
        public static TimeSpan TimeDelayFromChicken = TimeSpan.FromSeconds(TimeDelay);

        /// <summary>
        /// One read index per state list; each points at the next state to apply.
        /// </summary>
        GhostStateIndices _indices;

        GhostModeTracker _tracker;

        public Clone(ChickenGraphics cg, GhostModeTracker tracker)
        {
            _chickenGraphics = cg;
            // Adds a red tint at 80 percent under a fresh id; XNA colour multiplication scales
            // alpha too.
            _chickenGraphics.CColor.Add(ValueItemId.NewId(), Color.Red*0.8f);
            _tracker = tracker;
            ReinitializeData();
        }

        public void ReinitializeData()
        {
            MutableGhostState mgs = _tracker.MutableGhostState;
            // Uses PlayTime here, while Update uses PlayTimeSimulated.
            TimeSpan timeSinceStart = GameComponents.Instance.GameplayScreen.PlayTime - TimeDelayFromChicken - _tracker.ReferenceTime;
            _indices = FindIndices(mgs, timeSinceStart.Ticks);
            // Each list is indexed directly with the found index, so every list needs at least one
            // recorded state before this runs.
            mgs.PositionStates[_indices.PositionStateIndex].Restore(this);
            mgs.AnimationIdStates[_indices.AnimationIdStateIndex].Restore(this);
            mgs.ScaleStates[_indices.ScaleStateIndex].Restore(this);
            mgs.RotationStates[_indices.RotationStateIndex].Restore(this);
            mgs.DirectionStates[_indices.DirectionStateIndex].Restore(this);
        }

        private GhostStateIndices FindIndices(MutableGhostState mgs, long timeLimit)
        {
            GhostStateIndices res = new GhostStateIndices();
            res.PositionStateIndex = FindIndexInList(mgs.PositionStates, timeLimit);
            res.AnimationIdStateIndex = FindIndexInList(mgs.AnimationIdStates, timeLimit);
            res.RotationStateIndex = FindIndexInList(mgs.RotationStates, timeLimit);
            res.DirectionStateIndex = FindIndexInList(mgs.DirectionStates, timeLimit);
            res.ScaleStateIndex = FindIndexInList(mgs.ScaleStates, timeLimit);
            return res;
        }

        /// <summary>
        /// Scans from the end for the adjacent pair where the earlier state is before timeLimit and
        /// the later one is at or after it, and returns the earlier index, with Ticks assumed
        /// ascending. Example with Ticks 0, 10, 20 and limit 15: at i = 2 the pair (10, 20)
        /// brackets 15, so the result is 1. When no pair brackets the limit (an empty or one-entry
        /// list, a limit at or below the first state, or one past the last), the result is 0.
        /// </summary>
        private static int FindIndexInList<T>(List<T> lst, long timeLimit) where T : IChickenState
        {
            for (int i = lst.Count - 1; i >= 0; i--)
            {
                T entry = lst[i];
                if (i == 0)
                {
                    return 0;
                }
                if (lst[i - 1].Ticks < timeLimit && entry.Ticks >= timeLimit)
                {
                    return i - 1;
                }
            }
            return 0;
        }

        public int AnimationId
        {
            get { return _chickenGraphics.AnimationId; }
            set { _chickenGraphics.AnimationId = value; }
        }

        public SpriteEffects SpriteEffects
        {
            get { return _chickenGraphics.SpriteEffects; }
            set { _chickenGraphics.SpriteEffects = value; }
        }
        public float ChickenGraphicsRotation
        {
            get { return _chickenGraphics.Rotation; }
            set { _chickenGraphics.Rotation = value; }
        }

        public float Scale
        {
            get { return _chickenGraphics.Scale.X; }
            set { _chickenGraphics.ChickenScale = value; }
        }

        public Vector2 Position
        {
            get { return _chickenGraphics.Position.VisualToWorld(); }
            set { _chickenGraphics.Position = value.WorldToVisual() + _tracker.LastCheckpointPosition; }
        }

        public void Update(GameTime time)
        {
            GameplayScreen gs = GameComponents.Instance.GameplayScreen;
            //Update sprite for the next step
            _chickenGraphics.Update(time);

            // Example: simulated time 10.0 s and reference time 2.0 s give 7.6 s into the
            // recording.
            long relativeTimeTicks = gs.PlayTimeSimulated.Ticks - _tracker.ReferenceTime.Ticks - TimeDelayFromChicken.Ticks;

            RestoreStates(relativeTimeTicks);
        }

        /// <summary>
        /// Position takes its own path first; the other four lists share the generic catch-up,
        /// applied as direction, rotation, scale, then animation.
        /// </summary>
        void RestoreStates(long relativeTimeTicks)
        {
            MutableGhostState mgs = _tracker.MutableGhostState;

            RestorePositionStates(relativeTimeTicks);

            //Restore direction
            RestoreStates(ref _indices.DirectionStateIndex, mgs.DirectionStates, relativeTimeTicks);
            //Restore rotation
            RestoreStates(ref _indices.RotationStateIndex, mgs.RotationStates, relativeTimeTicks);
            //Restore scale
            RestoreStates(ref _indices.ScaleStateIndex, mgs.ScaleStates, relativeTimeTicks);
            //Restore anim
            RestoreStates(ref _indices.AnimationIdStateIndex, mgs.AnimationIdStates, relativeTimeTicks);

        }

        private void RestorePositionStates(long relativeTimeTicks)
        {
            // A fresh tracker state is appended only for the ReplayPosition call and removed right
            // after, so the shared list keeps its count; the returned index becomes the new read
            // position.
            PositionState dummy = _tracker.NewPositionState();
            int start = _indices.PositionStateIndex;
            _tracker.MutableGhostState.PositionStates.Add(dummy);
            int newPosIdx = PositionState.ReplayPosition(this, relativeTimeTicks, _tracker.MutableGhostState.PositionStates, start, 1);
            _tracker.MutableGhostState.PositionStates.RemoveAt(_tracker.MutableGhostState.PositionStates.Count - 1);
            _indices.PositionStateIndex = newPosIdx;
        }

        /// <summary>
        /// Applies, in order, every state from index onward whose Ticks is at or before
        /// relativeTimeTicks, and stops at the first later one, which stays next. When several
        /// states fall due in one frame, all are restored and the last decides the visible value.
        /// </summary>
        private void RestoreStates<T>(ref int index, List<T> lst, long relativeTimeTicks) where T : IChickenState
        {
            while (index < lst.Count)
            {
                T state = lst[index];
                if (state.Ticks > relativeTimeTicks)
                {
                    break;
                }
                state.Restore(this);
                index++;
            }
        }

        public void Draw(GameTime time)
        {
            _chickenGraphics.Draw(time);
        }
    }

    /// <summary>
    /// Orders chicken states by Ticks, earliest first.
    /// </summary>
    class StateTimeComparer<T> : IComparer<T> where T : IChickenState
    {
        public int Compare(T x, T y)
        {
            return x.Ticks.CompareTo(y.Ticks);
        }
    }
}
