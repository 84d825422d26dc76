/*
 * Places an obstacle at any free location on the grid: strips are tried in shuffled order, the
 * first one with free locations is used, and one of its locations is picked at random.
 */
using System;
using System.Linq;
using Chicken.Obstacles.Data;
using Chicken.Environment;

namespace Chicken.Obstacles.Allocators
{
    class AnywhereAllocator : AllocatorBase
    {
        ObstacleData _obst;

        public AnywhereAllocator(ObstacleData obst)
        {
            _obst = obst;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            LocationResult res = null;

            foreach (var s in grid.ShuffledStrips())
            {
                var locs = s.GetFreeLocations().ToList();
                if (locs.Count > 0)
                {
                    res = locs[rand.Next(locs.Count)];
                    break;
                }
            }

            // Returns null when no strip has a free location.
            if (res == null)
                return null;

            return new ObstaclePlacement(AllocatorBase.ToAllocatorResult(res, _obst, rand),
                res);
        }
    }
}
