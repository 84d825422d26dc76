/*
 * Builds the left and right wall blocks of a block module from the environment wall definitions.
 * It continues from blocks already in the module or, failing that, from the last blocks of the
 * previous module. The left side is built first because each right-wall candidate is checked
 * against the left wall's line at every step height to keep the gap width valid. Each new block is
 * linked to the one before it, its ending point becomes the next start, and its WallDef.Y is
 * subtracted from the module's remaining GridYHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Obstacles.Data;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Environment.Creators
{
    public class TerrainCreator :  CreatorBase
    {
        public TerrainCreator(Generator gen) : base(gen)
        {}

        public void CreateTerrain(BlockModule bm, BlockModule prev, int? desiredWidth = null)
        {
            InLevelBlock prevLeft,
                prevRight;
            GetWallTangentsBeforeThisModule(prev, out prevLeft, out prevRight);

            // The order matters: CreateRightBlocks reads bm.LeftBlocks when it checks widths, so
            // the left wall must exist first.
            CreateLeftBlocks(bm, prevLeft);
            CreateRightBlocks(bm, desiredWidth, prevRight);
        }

        /// <summary>
        /// With no previous module both tangents are null, so the first new blocks are linked to
        /// null.
        /// </summary>
        void GetWallTangentsBeforeThisModule(BlockModule prev, out InLevelBlock prevLeft, out InLevelBlock prevRight)
        {
            if (prev == null)
            {
                prevLeft = null;
                prevRight = null;
                return;
            }

            prevLeft = prev.LeftBlocks.FastLast();
            prevRight = prev.RightBlocks.FastLast();
        }

        void CreateRightBlocks(BlockModule bm, int? desiredWidth, InLevelBlock prevRight)
        {
            // ToList gives a private copy, so the repeated shuffles never reorder the shared
            // EnvironmentLines.
            var envLines = EnvironmentLevel.EnvironmentLines.ToList();

            Vector2 pos = bm.RightBlocks.Count == 0 ? bm.RightPos : LastPos(bm.RightBlocks, bm.RightPos);
            int gridYHeightRight = bm.GridYHeight - CurrentGridYHeight(bm.RightBlocks);

            InLevelBlock tangent = prevRight;
            if (bm.RightBlocks.Count > 0)
                tangent = bm.RightBlocks.FastLast();

            // As a do-while, this adds at least one right block even when no grid height remains.
            do
            {
                envLines.InPlaceShuffle(Generator.Random);

                var wd = GetNextSuitableRightWallDef(envLines, gridYHeightRight, pos, bm, desiredWidth);

                var ilb = CreateILB(
                    bm.RightBlocks, wd, pos, true);

                InLevelBlock.LinkBlocks(tangent, ilb, false);

                tangent = ilb;
                pos = ilb.UniLine.EndingPoint;
                // Example: a remaining height of 5 with defs of Y 2 and then Y 3 leaves 3 and then
                // 0, which ends the loop.
                gridYHeightRight -= wd.Y;
            }
            while (gridYHeightRight > 0);

            // Only the final right block gets the last-block fixture.
            tangent.CreateLastBlockFixture();
        }

        /// <summary>
        /// Sums WallDef.Y over the blocks already placed; an empty list gives 0.
        /// </summary>
        int CurrentGridYHeight(List<InLevelBlock> ilbs)
        {
            var result = 0;
            foreach (var ilb in ilbs)
                result += ilb.WallDef.Y;
            return result;
        }

        WallDef GetNextSuitableRightWallDef(List<WallDef> shuffledDefs, float remainingGridY, Vector2 pos, BlockModule bm, int? desiredWidth)
        {
            foreach (var def in shuffledDefs)
                if (IsWallDefSuitable(def, remainingGridY, pos, bm, desiredWidth))
                    return def;

            return null;
        }

        /// <summary>
        /// Rejects a def taller than the remaining height, then builds its line using 130 per X
        /// unit and 600 per Y unit. For each grid step it takes the left-wall line at the step's
        /// midpoint and measures the gap at the step's end height. That width must pass
        /// IsValidWidth and, when desiredWidth is given, IsDesiredGridXWidth. Example: pos.Y 0 and
        /// def.Y 2 checks midpoints 300 and 900 against ends 600 and 1200.
        /// </summary>
        bool IsWallDefSuitable(WallDef def, float remainingGridY, Vector2 pos, BlockModule bm, int? desiredWidth)
        {
            if (def.Y > remainingGridY)
                return false;

            // Calculate the end point of this line, which is the pivot end point of the right block
            var line = new Line(pos,
                new Vector2(
                    pos.X + def.X * 130f, 
                    pos.Y + def.Y * 600f)
                        );

            bool validWidth = true;
            // A def with Y 0 skips this loop and is accepted.
            for (int stepIndex = 1; stepIndex <= def.Y; stepIndex++)
            {
                float average = pos.Y + 600f * (stepIndex - 0.5f);
                float end = pos.Y + 600f * (stepIndex);

                // This equation will never fail since they do cross!
                var prevRightLine = EnvironmentLevel.GetLineAtHeight(bm.LeftBlocks, average);
                var leftXIfAnotherBlock = EnvironmentLevel.LineXAtHeight(prevRightLine, end);

                var rightXIfAnotherBlock = EnvironmentLevel.LineXAtHeight(line, end);

                var width = rightXIfAnotherBlock - leftXIfAnotherBlock;

                if (desiredWidth != null && !Generator.IsDesiredGridXWidth(
                    width, desiredWidth.Value))
                {
                    validWidth = false;
                    break;
                }

                if (!Generator.IsValidWidth(width))
                {
                    validWidth = false;
                    break;
                }
            }

            return validWidth;
        }

        /// <summary>
        /// Returns the ending point of the last block, or defaultIfEmpty when the list is null or
        /// empty.
        /// </summary>
        public static Vector2 LastPos(List<InLevelBlock> side, Vector2 defaultIfEmpty)
        {
            return side == null || side.Count == 0 ? defaultIfEmpty : side[side.Count - 1].UniLine.EndingPoint;
        }

        void CreateLeftBlocks(BlockModule bm, InLevelBlock prevLeft)
        {
            var envLines = EnvironmentLevel.EnvironmentLines; ;

            Vector2 pos = LastPos(bm.LeftBlocks, bm.LeftPos);
            int gridYHeightLeft = bm.GridYHeight - CurrentGridYHeight(bm.LeftBlocks);

            InLevelBlock tangent = prevLeft;
            if (bm.LeftBlocks.Count > 0)
                tangent = bm.LeftBlocks.FastLast();

            // Random defs are taken while more than 2 units remain, so the final step below is
            // left with at most 2.
            while (gridYHeightLeft > 2)  // Leave space for the complicated last block
            {
                var wd = envLines[Generator.Random.Next(envLines.Count)];
                var ilb = CreateILB(bm.LeftBlocks, wd, pos, false);
                InLevelBlock.LinkBlocks(tangent, ilb, false);
                tangent = ilb;
                pos = tangent.UniLine.EndingPoint;
                gridYHeightLeft -= wd.Y;
            }

            if (gridYHeightLeft > 0) // Desired length is 2 left, 0 to 1 block available
            {
                // The closing block must use a def whose Y is exactly the remaining height.
                var lastLeftDefs = envLines.Where(def => def.Y == gridYHeightLeft).ToArray();
                var wd = lastLeftDefs[Generator.Random.Next(lastLeftDefs.Length)];
                var ilb = CreateILB(bm.LeftBlocks, wd, pos, false);
                // Only this closing link passes true; every other link in this file passes false.
                InLevelBlock.LinkBlocks(tangent, ilb, true);
            }
        }

        /// <summary>
        /// Creates the block on the gameplay sprite sheet with a fixture and appends it to the
        /// given side. isMirrored is true for right-wall blocks.
        /// </summary>
        InLevelBlock CreateILB(List<InLevelBlock> side, WallDef wd, Vector2 pos, bool isMirrored)
        {
           GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            var ilb = new InLevelBlock(gameplayScreen.GameplaySpriteSheet, wd, pos, isMirrored, addFixture: true);
            side.Add(ilb);
            return ilb;
        }
    }
}
