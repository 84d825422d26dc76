/*
 * Places one obstacle against a wall. Strips are tried in shuffled order, and the first one is
 * used whose left wall has a WallDef.X of at least 1, or whose right wall has a WallDef.X of at
 * most -1, with a free wall slot on that side.
 */
using Chicken.Environment;
using System;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    class NavalMineAllocator : AllocatorBase
    {
        ObstacleData _obst;

        public NavalMineAllocator(ObstacleData obst)
        {
            _obst = obst;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            var strips = grid.ShuffledStrips();
            LocationResult result = null;

            foreach (var strip in strips)
            {
                // Left is tested first, so a strip where both sides qualify always yields its left
                // location.
                if (strip.Left.WallDef.X >= 1 && strip.HasObstacleLocation(SimpleObstacleLocation.WallAnywhere, EInLevelBlockSide.Left))
                {
                    result = strip.GetLocation(ELocation.Left);
                }
                else if (strip.Right.WallDef.X <= -1 && strip.HasObstacleLocation(SimpleObstacleLocation.WallAnywhere, EInLevelBlockSide.Right))
                {
                    result = strip.GetLocation(ELocation.Right);
                }
                


                if (result != null)
                    break;
            }

            AllocatorResult ares;
            if (result != null)
            {
                // IsInverse is forced off on the location before conversion, so the result is
                // built as non-inverse.
                result.IsInverse = false;
                ares = ToAllocatorResult(result, _obst, rand);
                return new ObstaclePlacement(ares, result);
            }

            return null;
        }
    }
}
