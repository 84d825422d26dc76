/*
 * Queue-based allocator: every location in the run of strips starting at the chosen strip becomes
 * a floating obstacle result at 240.
 */
using System.Collections.Generic;
using Chicken.Environment;
using System;

namespace Chicken.Obstacles.Allocators
{
    class DarknessAllocator : QueueAllocator
    {
        /// <summary>
        /// Remembers 5 recent start heights, covers 3 strips per placement, and needs at least 50
        /// between start heights to avoid overlap.
        /// </summary>
        public DarknessAllocator()
            : base(5, 3, 50)
        {

        }

        protected override void PopulateLocations(List<AllocatorResult> ares, List<LocationResult> locs, int startStripIndex,
                            ObstacleGrid grid, Random rand)
        {
            // Only ares is filled; locs is left empty, so the placement reserves no grid
            // locations.
            for (var i = startStripIndex ; i < startStripIndex + stripsOccupied; i++)
            {
                AllocatorResult a;
                foreach (var l in grid.Strips[i].GetAllLocations())
                {
                    a = AllocatorBase.ToFloatingAllocatorResult(l, 240f, rand);
                    ares.Add(a);
                }
            }
        }
    }
}
