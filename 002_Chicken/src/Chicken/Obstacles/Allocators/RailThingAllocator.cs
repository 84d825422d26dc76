/*
 * Places one obstacle in a whole-area slot and skips strips whose left line runs the wrong way for
 * their position. A strip whose left WallDef.X lies between -1 and 1 is used alone. Otherwise the
 * strip also needs a neighbour strip, next or previous depending on the sign of X, whose middle
 * and right slots are free; those two neighbour locations are reserved along with it. Only the
 * main strip's location gets an AllocatorResult.
 */
using System.Collections.Generic;
using System;
using Chicken.Environment;
using Chicken.Obstacles.Data;


namespace Chicken.Obstacles.Allocators
{
    class RailThingAllocator : AllocatorBase
    {
        private ObstacleData _obst;

        public RailThingAllocator(ObstacleData data)
        {
            _obst = data;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            LocationResult result = null;
            var allStrips = grid.StripsInUse;

            var wholeAreaStrips = grid.ShuffledStrips();
            var locs = new List<LocationResult>();
            foreach (var strip in wholeAreaStrips)
            {
                if (IsProblemSituation(strip))
                    continue;

                // In this range, a strip without a whole-area slot is skipped outright, with no
                // neighbour attempt.
                if (strip.Left.WallDef.X >= -1 && strip.Left.WallDef.X <= 1)
                {
                    if (!strip.HasObstacleLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Any))
                        continue;

                    result = strip.GetLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Any);
                    locs.Add(result);
                    break;
                }


                // A negative X looks at the next strip (index + 1); otherwise the previous one is
                // used.
                var neighbour = NeighbourStrip(grid, allStrips, strip, strip.Left.WallDef.X < 0);
                if (neighbour != null)
                {
                    if (!strip.HasObstacleLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Any))
                        continue;
                    if (!neighbour.MidFree || !neighbour.RightFree)
                        continue;

                    // The neighbour's locations are only reserved; no obstacle result is built for
                    // them.
                    locs.Add(neighbour.GetLocation(SimpleObstacleLocation.Mid, EInLevelBlockSide.Any));
                    locs.Add(neighbour.GetLocation(SimpleObstacleLocation.WallAnywhere, EInLevelBlockSide.Right));

                    result = strip.GetLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Any);
                    locs.Add(result);
                    break;
                }
            }

            if (result == null)
                return null;

            var ares = ToAllocatorResult(result, _obst, rand);
            return new ObstaclePlacement
                       {
                           AllocatorResults = new[] { ares },
                           Locations = locs.ToArray()
                       };
        }

        /// <summary>
        /// Finds the strip's index by comparing against grid.Strips, then returns the entry at
        /// index + 1 or index - 1 of the passed array. Returns null when the strip is not found or
        /// the neighbour index falls outside that array.
        /// </summary>
        private ObstacleStrip NeighbourStrip(ObstacleGrid grid, ObstacleStrip[] strips, ObstacleStrip strip, bool below)
        {
            for (int i = 0; i < strips.Length; i++)
                if (grid.Strips[i] == strip)
                {
                    var index = below ? i + 1 : i - 1;
                    if (index < 0 || index >= strips.Length)
                        return null;

                    return strips[index];
                }
            return null;
        }

        /// <summary>
        /// True when the left line's X direction conflicts with the strip's role: the strip is the
        /// start and the line runs towards positive X, or it is the end and the line runs towards
        /// negative X. A line with dx of 0 never counts.
        /// </summary>
        private bool IsProblemSituation(ObstacleStrip strip)
        {
            var line = strip.Left.UniLine;
            float dx = line.EndingPoint.X - line.StartingPoint.X;

            return (strip.LeftIsStart && dx > 0) || (strip.LeftIsEnd && dx < 0);
        }
    }
}
