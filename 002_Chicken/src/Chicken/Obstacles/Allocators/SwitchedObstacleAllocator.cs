/*
 * Extends a placement from the given factory with a switch obstacle in the strip just before the
 * placement's lowest strip index. The switch result and its location go first in the combined
 * arrays, followed by the factory's own entries, so index 0 always holds the switch. If any step
 * fails, null is returned.
 */
using System;
using Chicken.Environment;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Factories;

namespace Chicken.Obstacles.Allocators
{
    static class SwitchedObstacleAllocator
    {
        public static ObstaclePlacement GrabSpace(ObstacleFactory obstFactory, ObstacleData switchObstacleData, ObstacleGrid grid, Random rand)
        {
            var placement = obstFactory.FindObstaclePlacement(grid, rand);
            if (placement == null)
                return null;

            // Lowest strip index among all the placement's locations; locations on strips 4 and 6
            // give 4, so the switch goes on strip 3.
            int minLocationIndex = int.MaxValue;
            foreach (var l in placement.Locations)
            {
                minLocationIndex = Math.Min(minLocationIndex, l.Strip.Index);
            }

            LocationResult leftHandSideLoc = null;
            // A placement that already reaches strip 0 has no earlier strip for the switch, so
            // nothing is returned.
            if (minLocationIndex == 0)
                return null;
            ObstacleStrip previousStrip = grid.Strips[minLocationIndex - 1];

            ELocation[] toChoseFrom;
            // Randomizes the order of the two side locations; the first one the previous strip has
            // is taken.
            if (rand.NextDouble() < 0.5)
                toChoseFrom = new[] { ELocation.Left, ELocation.Right };
            else
                toChoseFrom = new[] { ELocation.Right, ELocation.Left };

            foreach (var loc in toChoseFrom)
            {
                if (previousStrip.HasLocation(loc))
                {
                    leftHandSideLoc = previousStrip.GetLocation(loc);
                    break;
                }
            }

            if (leftHandSideLoc == null)
                return null;

            var ares = AllocatorBase.ToAllocatorResult(leftHandSideLoc, switchObstacleData, rand);

            var allResult = new AllocatorResult[placement.AllocatorResults.Length + 1];
            var allLoc = new LocationResult[placement.Locations.Length + 1];
            allResult[0] = ares;
            allLoc[0] = leftHandSideLoc;

            // The factory's entries shift up by one to make room for the switch at index 0.
            placement.AllocatorResults.CopyTo(allResult, 1);
            placement.Locations.CopyTo(allLoc, 1);

            return new ObstaclePlacement(allResult, allLoc);
        }
    }
}
