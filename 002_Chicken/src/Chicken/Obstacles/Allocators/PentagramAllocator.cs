/*
 * Claims a whole strip for one obstacle placed at its middle location. The first strip in shuffled
 * order with a whole-area slot on either side is used.
 */
using Chicken.Environment;
using System;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    class PentagramAllocator : AllocatorBase
    {
        private ObstacleData _data;

        public PentagramAllocator(ObstacleData data)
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
                    // Clearing all three flags marks the entire strip as taken, even though only
                    // the Mid location goes into the placement.
                    strip.MidFree = strip.RightFree = strip.LeftFree = false;
                    chosen = strip.GetLocation(ELocation.Mid);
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
