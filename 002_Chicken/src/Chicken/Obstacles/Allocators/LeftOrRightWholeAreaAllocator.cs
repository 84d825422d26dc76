/*
 * Claims a whole strip for one obstacle, placed on its left or right location with equal chance.
 * The first strip in shuffled order with a whole-area slot on either side is used.
 */
using Chicken.Environment;
using System.Linq;
using Chicken.Obstacles.Data;
using System;

namespace Chicken.Obstacles.Allocators
{
    public class LeftOrRightWholeAreaAllocator : AllocatorBase
    {
        private ObstacleData _data;

        public LeftOrRightWholeAreaAllocator(ObstacleData data)
        {
            _data = data;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            var strips = grid.ShuffledStrips();
            LocationResult chosen = null;

            foreach (var strip in strips)
            {
                if (strip.HasObstacleLocation(SimpleObstacleLocation.WholeArea, EInLevelBlockSide.Any))
                {
                    // All three flags are cleared directly on the strip, so the whole strip counts
                    // as used before the placement is allocated.
                    strip.MidFree = strip.RightFree = strip.LeftFree = false;
                    // A NextDouble value below 0.5 picks Left; any other value picks Right.
                    chosen = strip.GetLocation(rand.NextDouble() < 0.5 ? ELocation.Left : ELocation.Right);
                    break;
                }
            }

            // No strip had a whole-area slot.
            if (chosen == null)
                return null;

            var ares = ToAllocatorResult(chosen, _data, rand);
            return new ObstaclePlacement
                       {
                           AllocatorResults = new[] { ares },
                           Locations = new[] { chosen }
                       };
        }
    }
}
