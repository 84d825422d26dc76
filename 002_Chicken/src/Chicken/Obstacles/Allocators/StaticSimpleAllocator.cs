/*
 * Finds grid locations for obstacles and pairs each with an allocator result inside an
 * ObstaclePlacement. The list overload occupies each location before asking the grid for the next
 * one. It calls Deallocate on the placement, and returns null unless every obstacle got a
 * location.
 */
using System.Collections.Generic;
using Chicken.Environment;
using System;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    public class StaticSimpleAllocator
    {
        public static ObstaclePlacement GrabSpace(List<ObstacleData> obsData, ObstacleGrid grid, Random rand)
        {
            var ares = new List<AllocatorResult>();
            var locs = new List<LocationResult>();

            foreach (var obs in obsData)
            {
                var loc = grid.GetObstacleLocation(obs.Type, obs.PreferredSide);
                // The first obstacle without a location ends the loop, so later obstacles are
                // never tried.
                if (loc == null)
                    break;

                loc.Occupy();
                locs.Add(loc);
                ares.Add(AllocatorBase.ToAllocatorResult(loc, obs, rand));
            }

            var placement = new ObstaclePlacement(ares.ToArray(), locs.ToArray());
            // This runs on both full and partial placements, before the count check picks the
            // result.
            placement.Deallocate();
            // For example, three obstacles with no location for the second leave locs.Count at 1,
            // so this returns null.
            return locs.Count < obsData.Count ? null : placement;
        }

        public static ObstaclePlacement GrabSpace(ObstacleData obsData, ObstacleGrid grid, Random rand)
        {
            // Unlike the list overload, this one never occupies the location.
            var loc = grid.GetObstacleLocation(obsData.Type, obsData.PreferredSide);
            if (loc == null)
                return null;

            var ares = new[] { AllocatorBase.ToAllocatorResult(loc, obsData, rand) };
            return new ObstaclePlacement(ares, new[] { loc });
        }
    }
}
