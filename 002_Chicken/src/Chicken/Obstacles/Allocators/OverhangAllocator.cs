/*
 * Places one obstacle on a wall whose WallDef.X reaches the configured limit. Strips are tried in
 * shuffled order, and the first one with a qualifying side and a free wall slot on that side is
 * used.
 */
using System;
using Chicken.Environment;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    public class OverhangAllocator : AllocatorBase
    {
        /// <summary>
        /// Threshold on WallDef.X: left walls need X at or below -_xLimit, right walls X at or
        /// above _xLimit. With a limit of 2, a left X of -3 qualifies and -1 does not.
        /// </summary>
        int _xLimit;
        ObstacleData _obst;

        public OverhangAllocator(ObstacleData obst, int xLimit)
        {
            _xLimit = xLimit;
            _obst = obst;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            var strips = grid.ShuffledStrips();
            LocationResult result = null;
            foreach (var strip in strips)
            {
                // Left is checked first, so a strip that qualifies on both sides yields its left
                // location.
                if (strip.Left.WallDef.X <= -_xLimit && strip.HasObstacleLocation(SimpleObstacleLocation.WallAnywhere, EInLevelBlockSide.Left))
                {
                    result = strip.GetLocation(ELocation.Left);
                }
                else if (strip.Right.WallDef.X >= _xLimit && strip.HasObstacleLocation(SimpleObstacleLocation.WallAnywhere, EInLevelBlockSide.Right))
                {
                    result = strip.GetLocation(ELocation.Right);
                }

                if (result != null)
                    break;
            }

            AllocatorResult ares;
            if (result != null)
            {
                ares = ToAllocatorResult(result, _obst, rand);
                return new ObstaclePlacement(ares, result);
            }
            else
                return null;
        }
    }
}
