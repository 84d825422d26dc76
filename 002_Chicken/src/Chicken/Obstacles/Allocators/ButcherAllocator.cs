/*
 * Picks one side location for a single obstacle. Strips are tried in shuffled order, and the first
 * strip with a whole-area slot on a side whose wall fits supplies the result; if both of its sides
 * fit, one is chosen at random. The stored obstacle data is then converted into the result.
 */
using System.Collections.Generic;
using Chicken.Environment;
using System;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    class ButcherAllocator : AllocatorBase
    {
        ObstacleData _od;

        public ButcherAllocator(ObstacleData od)
        {
            _od = od;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            var strips = grid.ShuffledStrips();
            var locs = new List<LocationResult>();
            LocationResult result = null;

            foreach (var strip in strips)
            {
                // The left side qualifies only when its WallDef.X is 0 or 1 and it also offers a
                // whole-area slot on that side.
                if (strip.Left.WallDef.X == 0 || strip.Left.WallDef.X == 1)
                {
                    if (strip.HasObstacleLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Left))
                    {
                        locs.Add(strip.GetLocation(ELocation.Left));
                    }
                }
                // Mirror of the left test: the right side accepts a WallDef.X of 0 or -1.
                if (strip.Right.WallDef.X == 0 || strip.Right.WallDef.X == -1)
                {
                    if (strip.HasObstacleLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Right))
                    {
                        locs.Add(strip.GetLocation(ELocation.Right));
                    }
                }

                // locs is non-empty only once a strip has matched, so the choice is between at
                // most that strip's two sides; if both qualify, rand.Next(2) returns 0 for left or
                // 1 for right.
                if (locs.Count > 0)
                {
                    result = locs[rand.Next(locs.Count)];
                    break;
                }
            }

            AllocatorResult ares;
            if (result != null)
            {
                ares = ToAllocatorResult(result, _od, rand);
                return new ObstaclePlacement
                {
                    AllocatorResults = new[] { ares },
                    Locations = new[] { result }
                };
            }

            // No strip had a qualifying side.
            return null;
        }
    }
}
