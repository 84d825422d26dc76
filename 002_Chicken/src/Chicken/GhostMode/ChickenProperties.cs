/*
 * Per-frame snapshots of a falling entity, recorded for ghost replay and serialised to a binary
 * stream. Each state struct stores Ticks measured from a reference time, usually the last
 * checkpoint, followed by its own payload. Record fills a state from the live entity,
 * WriteToStream and PopulateFromStream save and load it with matching field order, and Restore
 * pushes it back onto a target. Position is the one track that is interpolated: ReplayPosition
 * walks a sorted list of PositionStates with a caller-held index and blends four neighbours with a
 * Catmull-Rom spline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.GhostMode
{
    public struct PositionState : IAmOneWithTheBytes, IChickenState
    {
        public Vector2 Position;

        public long Ticks { get; set; }

        /// <summary>
        /// Read order (Int64 ticks, then X and Y as singles) must mirror WriteToStream exactly, or
        /// every later record in the stream is misread.
        /// </summary>
        public void PopulateFromStream(BinaryReader reader)
        {
            Ticks = reader.ReadInt64();
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            Position = new Vector2(x, y);
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Ticks);
            writer.Write(Position.X);
            writer.Write(Position.Y);
        }

        /// <summary>
        /// Copies the stored value unchanged; unlike Record, no checkpoint offset is applied here.
        /// </summary>
        public void Restore(IFallieLikeThing target)
        {
            target.Position = Position;
        }

        public void Record(IFallieLikeThing source, TimeSpan referenceTime, Vector2 lastCheckpointPosition)
        {
            // Ticks are relative to referenceTime, so replay can compare them against time elapsed
            // since the same checkpoint.
            Ticks = GameComponents.Instance.GameplayScreen.PlayTimeSimulated.Ticks - referenceTime.Ticks;
            // The position is stored as an offset from the checkpoint, converted to world space
            // with VisualToWorld.
            Position = source.Position - lastCheckpointPosition.VisualToWorld();
        }

        /// <summary>
        /// Returns the index to pass back in on the next call, so each frame's search starts where
        /// the previous one ended instead of scanning the whole list.
        /// </summary>
        public static int ReplayPosition(IFallieLikeThing flt,
            long ticksSinceCheckpoint,
            IList<PositionState> states,
            int index, int direction)
        {
            Vector2 v1, v2, v3, v4; float amount;
            var outputIndex = FindNeighbouringPositions(ticksSinceCheckpoint, states, index, direction,
                out v1, out v2, out v3, out v4, out amount);
            Vector2 final = Vector2.CatmullRom(v1, v2, v3, v4, amount);
            flt.Position = final;
            return outputIndex;
        }

        static int FindNeighbouringPositions(long ticksSinceCheckpoint,
            IList<PositionState> positionStates, int index, int direction,
            out Vector2 v1, out Vector2 v2, out Vector2 v3, out Vector2 v4, out float amount)
        {
            var outputIndex = TryAdvanceIndex(ticksSinceCheckpoint, positionStates, index, direction);
            // The four control points are the two states around the current time plus one on each
            // side; GetPosition clamps indices, so at the ends of the list points repeat.
            v1 = GetPosition(outputIndex - 2, positionStates).Position;
            var p2 = GetPosition(outputIndex - 1, positionStates);
            v2 = p2.Position;
            var p3 = GetPosition(outputIndex, positionStates);
            v3 = p3.Position;
            v4 = GetPosition(outputIndex + 1, positionStates).Position;
            // Fraction of the way from p2 to p3. Example: Ticks 100 and 200 with
            // ticksSinceCheckpoint 150 give 50/100 = 0.5, clamped to 0..1 so times past either end
            // hold at that end.
            amount = MathHelper.Clamp((float)(ticksSinceCheckpoint - p2.Ticks) / (p3.Ticks - p2.Ticks), 0f, 1f);
            return outputIndex;
        }

        public static int TryAdvanceIndex(long ticksSinceCheckpoint,
            IList<PositionState> positionStates, int index, int direction)
        {
            // Forward search stops at the first state strictly later than the requested time.
            // Example: Ticks [0,100,200,300], time 150, start index 0 gives 2, so the spline runs
            // between states 1 and 2.
            if (direction > 0)
            {
                for (; index < positionStates.Count; index++)
                {
                    var currState = positionStates[index];
                    if (currState.Ticks > ticksSinceCheckpoint)
                        break;
                }
            }
            else
            {
                // Backward search steps down until the current state is at or after the time and
                // the previous one is before it, or until index 0; the starting index must be
                // within the list.
                while (index > 0)
                {
                    PositionState prevState;
                    var currState = positionStates[index];
                    prevState = positionStates[index - 1];
                    if (currState.Ticks >= ticksSinceCheckpoint &&
                        prevState.Ticks < ticksSinceCheckpoint)
                    { break; }
                    else { index--; }
                }
            }

            // If the forward loop ran past the end, index equals Count and is pulled back to the
            // last state; an empty list yields 0.
            var outputIndex = ChickenMathHelper.Clamp(index, 0, Math.Max(positionStates.Count - 1, 0));
            return outputIndex;
        }

        static PositionState GetPosition(int index,
            IList<PositionState> positions)
        {
            index = ChickenMathHelper.Clamp(index, 0, positions.Count - 1);
            return positions[index];
        }
    }

    /// <summary>
    /// Scale track: eight bytes of ticks followed by one single.
    /// </summary>
    public struct ScaleState : IAmOneWithTheBytes, IChickenState
    {
        public float Scale;
        public long Ticks{get;set;}

        public void PopulateFromStream(BinaryReader reader)
        {
            Ticks = reader.ReadInt64();
            Scale = reader.ReadSingle();
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Ticks);
            writer.Write(Scale);
        }

        public void Restore(IFallieLikeThing target)
        {
            target.Scale = Scale;
        }

        public void Record(IFallieLikeThing source, TimeSpan referenceTime, Vector2 lastCheckpointPosition)
        {
            Ticks = GameComponents.Instance.GameplayScreen.PlayTimeSimulated.Ticks - referenceTime.Ticks;
            Scale = source.Scale;
        }
    }

    public struct AnimationIdState : IAmOneWithTheBytes, IChickenState
    {
        public byte AnimationId;
        public long Ticks { get; set; }

        public void PopulateFromStream(BinaryReader reader)
        {
            Ticks = reader.ReadInt64();
            AnimationId = reader.ReadByte();
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Ticks);
            writer.Write(AnimationId);
        }

        public void Restore(IFallieLikeThing target)
        {
            target.AnimationId = AnimationId;
        }

        public void Record(IFallieLikeThing source, TimeSpan referenceTime, Vector2 lastCheckpointPosition)
        {
            Ticks = GameComponents.Instance.GameplayScreen.PlayTimeSimulated.Ticks - referenceTime.Ticks;
            // Stored as a single byte, so replay reproduces the id only when it fits in 0..255.
            AnimationId = (byte)source.AnimationId;
        }
    }

    public struct DirectionState : IAmOneWithTheBytes, IChickenState
    {
        public SpriteEffects SpriteEffects;

        public long Ticks { get; set; }

        public void PopulateFromStream(BinaryReader reader)
        {
            Ticks = reader.ReadInt64();
            // SpriteEffects round-trips through one byte, matching the cast in WriteToStream.
            SpriteEffects = (SpriteEffects)reader.ReadByte();
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Ticks);
            writer.Write((byte)SpriteEffects);
        }

        public void Restore(IFallieLikeThing target)
        {
            target.SpriteEffects = SpriteEffects;
        }

        public void Record(IFallieLikeThing source, TimeSpan referenceTime, Vector2 lastCheckpointPosition)
        {
            Ticks = GameComponents.Instance.GameplayScreen.PlayTimeSimulated.Ticks - referenceTime.Ticks;
            SpriteEffects = source.SpriteEffects;
        }
    }

    public struct RotationState : IAmOneWithTheBytes, IChickenState
    {
        public float Rotation;
        public long Ticks { get; set; }

        public void PopulateFromStream(BinaryReader reader)
        {
            Ticks = reader.ReadInt64();
            Rotation = reader.ReadSingle();
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Ticks);
            writer.Write(Rotation);
        }

        public void Restore(IFallieLikeThing target)
        {
            // Rotation is read from and restored to ChickenGraphicsRotation, the chicken's
            // graphics rotation, not a general transform.
            target.ChickenGraphicsRotation = Rotation;
        }

        public void Record(IFallieLikeThing source, TimeSpan referenceTime, Vector2 lastCheckpointPosition)
        {
            Ticks = GameComponents.Instance.GameplayScreen.PlayTimeSimulated.Ticks - referenceTime.Ticks;
            Rotation = source.ChickenGraphicsRotation;
        }
    }
}
