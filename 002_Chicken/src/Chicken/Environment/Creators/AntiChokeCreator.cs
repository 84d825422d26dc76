/*
 * Widens a block module's corridor to a target width in grid units by appending one extra block to
 * each wall. The constructor fills a table of wall offset pairs, keyed by how many grid units each
 * pair changes the gap. The public AddAntiChoke measures the current gap from the last left and
 * right positions, looks up the pairs for the missing amount and picks one at random. The private
 * overload then builds the two blocks, links them and appends them to the module it was passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Chicken.Extensions;

using Microsoft.Xna.Framework;

namespace Chicken.Environment.Creators
{
    // creates additional blocks so that the player can't choke between two walls/blocks
    public class AntiChokeCreator : CreatorBase
    {
        /// <summary>
        /// Keys are x2 - x1 of each pair. Each list holds the pair and its mirror, which always
        /// share that key because -x1 - (-x2) equals x2 - x1.
        /// </summary>
        private Dictionary<int, List<AntiChoke>> _antiChokes = new Dictionary<int, List<AntiChoke>>();

        // pixel width of one blockmodule
        private const float _blModuleBlockWidthPx = 130f;

        public AntiChokeCreator(Generator gen): base(gen)
        {
            // -x1 gets mirrored !!!!
            this.AddAntiChoke( 0, 1); // straight line in the middle
            this.AddAntiChoke(-1, 1);
            this.AddAntiChoke( 0, -1);
            this.AddAntiChoke( 1, -1);
            // The keys end up as -3, -2, -1, 1, 2 and 3, and no pair has a delta of 0. Key 3 holds
            // (0,3), (-1,2) and (-2,1) plus their mirrors, six entries in which (-1,2) and (-2,1)
            // each appear twice.
            this.AddAntiChoke(0, 3); // gaps - wall line module
            this.AddAntiChoke(-1, 2);
            this.AddAntiChoke(-2, 1);
            this.AddAntiChoke(1, -2);
            this.AddAntiChoke(2, -1);
            this.AddAntiChoke(0, -3);
        }
        private void AddAntiChoke(int x1, int x2)
        {
            int deltaX = x2 - x1;
            List<AntiChoke> acs;
            if (this._antiChokes.ContainsKey(deltaX))
            {
                acs = this._antiChokes[deltaX];
            }
            else
            {
                acs = new System.Collections.Generic.List<AntiChoke>();
                this._antiChokes.Add(deltaX, acs);
            }

            AntiChoke ac = new AntiChoke()
            {
                One = new WallDef(x1, 1),
                Two = new WallDef(x2, 1)
            };
            AntiChoke acMirrored = new AntiChoke()
            {
                One = new WallDef(-x2, 1),
                Two = new WallDef(-x1, 1)
            };
            acs.Add(ac);
            acs.Add(acMirrored);
        }
        //bm will get mutated
        public void AddAntiChoke(BlockModule bm, BlockModule prev, int desiredGridXWidth)
        {
            Vector2 leftPos = TerrainCreator.LastPos(bm.LeftBlocks, bm.LeftPos);
            Vector2 rightPos = TerrainCreator.LastPos(bm.RightBlocks, bm.RightPos);

            // pixel width
            float pxWidth = rightPos.X - leftPos.X;

            // here the deltaX's and the desiredGridXWidth are considered as total length
            // which is devided by the BlModuleBlockWidthPx
            int currentGridXWidth = (int)Math.Round(pxWidth / _blModuleBlockWidthPx);
            // calculate how long the anti choke must be
            int numberBlocks = desiredGridXWidth - currentGridXWidth;

            // Throws KeyNotFoundException unless numberBlocks is -3, -2, -1, 1, 2 or 3, so a
            // difference of 0 or of more than three has no entry.
            List<AntiChoke> list = this._antiChokes[numberBlocks];


            int listIndex = Generator.Random.Next(list.Count);

            this.AddAntiChoke(bm, prev, list[listIndex], leftPos, rightPos);
        }

        private void AddAntiChoke(
            BlockModule bm, BlockModule prev,
            AntiChoke antiChoke,
            Vector2 leftPos, Vector2 rightPos)
        {
            var levelScreen = GameComponents.Instance.GameplayScreen;

            InLevelBlock createdBlock;

            InLevelBlock prevBlock;
            createdBlock = new InLevelBlock(levelScreen.GameplaySpriteSheet, antiChoke.One, leftPos, false, true);
            if (bm.LeftBlocks == null) { bm.LeftBlocks = new List<InLevelBlock>(); }
            // The first anti-choke block in an empty module links to the last left block of prev,
            // so prev must already hold left blocks; later blocks link to this module's own last
            // block.
            prevBlock = bm.LeftBlocks.Count == 0 ? prev.LeftBlocks.FastLast() : bm.LeftBlocks.FastLast();

            InLevelBlock.LinkBlocks(prevBlock, createdBlock, true);
            bm.LeftBlocks.Add(createdBlock);

            createdBlock = new InLevelBlock(levelScreen.GameplaySpriteSheet, antiChoke.Two, rightPos, true, true);
            if (bm.RightBlocks == null) { bm.RightBlocks = new List<InLevelBlock>(); }
            prevBlock = bm.RightBlocks.Count == 0 ? prev.RightBlocks.FastLast() : bm.RightBlocks.FastLast();

            InLevelBlock.LinkBlocks(prevBlock, createdBlock, true);
            bm.RightBlocks.Add(createdBlock);


            // Only One's Y is added, so the module height grows as if both new blocks had that Y.
            bm.GridYHeight += antiChoke.One.Y; // asume both have same GridYLength
        }

        struct AntiChoke
        {
            public WallDef One, Two;
        }
    }
}
