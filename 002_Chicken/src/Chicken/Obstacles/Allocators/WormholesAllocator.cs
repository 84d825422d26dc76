/*
 * Fills three consecutive strips with floating obstacles at 65, one for each free location they
 * have. A start strip qualifies when it and the next two strips each have at least one free
 * location. One qualifying start is chosen at random.
 */
using System.Collections.Generic;
using Chicken.Environment;
using System;

namespace Chicken.Obstacles.Allocators
{
    class WormholesAllocator : AllocatorBase
    {
        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            if (grid.StripsInUseCount < 3)
                return null;

            var valid = new List<int>();
            var strips = grid.Strips;
            int i;
            // Start indices stop below StripsInUseCount - 3; with 5 strips in use, only starts 0
            // and 1 are tried.
            for (i = 0; i < grid.StripsInUseCount - 3 ; i++)
            {
                if (StripIsOk(strips[i]) && StripIsOk(strips[i + 1]) && StripIsOk(strips[i + 2]))
                {
                    valid.Add(i);
                }
            }   

            if(valid.Count == 0)
                return null;

            var index = valid[rand.Next(valid.Count)];

            var ares = new List<AllocatorResult>();
            var locs = new List<LocationResult>();

            for (i = 0; i < 3; i++)
            {
                var j = index + i;
                var strip = strips[j];
                // Every free location of each of the three strips is used, so the number of
                // obstacles depends on how many locations are free.
                foreach (var l in strip.GetFreeLocations())
                {
                    locs.Add(l);
                    ares.Add(ToFloatingAllocatorResult(l, 65f, rand));
                }
            }

            return new ObstaclePlacement
                       {
                           AllocatorResults = ares.ToArray(),
                           Locations = locs.ToArray()
                       };
        }

        /// <summary>
        /// A strip is usable when any of its three locations is free.
        /// </summary>
        private bool StripIsOk(ObstacleStrip strip)
        {
            return strip.LeftFree || strip.MidFree || strip.RightFree;
        }
    }
}
