/*
 * Places four floating obstacles across two adjacent in-use strips. Every pair with at least four
 * free locations between them is a candidate. One pair is picked at random, its free locations are
 * shuffled, and the first four are used.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Extensions;
using System.Linq;
using System;

namespace Chicken.Obstacles.Allocators
{
    class SlashesAllocator : IAllocator
    {
        public ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            var stripsWithFreePos = new List<int>(2);
            var used = grid.StripsInUse;

            //find at least 4 free positions within two adjacent strips
            int i;
            // Pairs are (i, i+1), so the last in-use strip is only ever the second member of a
            // pair.
            for (i = 0; i < grid.StripsInUseCount - 1; i++)
            {
                var one = used[i];
                var two = used[i+1];

                var free = 0;
                free += one.GetFreeLocations().Count();
                free += two.GetFreeLocations().Count();
                // Example: 2 free locations in one strip and 2 in the next make 4, which is
                // enough; 3 and 0 are not.
                if (free >= 4)
                    stripsWithFreePos.Add(i);
            }

            if (stripsWithFreePos.Count == 0)
                return null;

            var stripIndex = stripsWithFreePos[rand.Next(0, stripsWithFreePos.Count)];
            var strip = used[stripIndex];
            var strip2 = used[stripIndex + 1];

            var results = new List<LocationResult>(6);
            results.AddRange(strip.GetFreeLocations());
            results.AddRange(strip2.GetFreeLocations());
            // Shuffling before Take(4) spreads the four picks randomly across both strips.
            results.InPlaceShuffle(rand);
            var chosen = results.Take(4).ToArray();
            var ares = chosen.Select(l => AllocatorBase.ToFloatingAllocatorResult(l, 86.666666666666666666666666666667f, rand)).ToArray();
            var obsPl = new ObstaclePlacement(ares, chosen);

            return obsPl;
        }

        /// <summary>
        /// No state is kept between calls, so there is nothing to reset.
        /// </summary>
        public void Reset()
        {
            
        }
    }
}
