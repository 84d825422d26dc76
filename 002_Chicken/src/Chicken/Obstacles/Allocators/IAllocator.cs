/*
 * Picks obstacle placements from a grid using a caller-supplied Random; it can be reset.
 */
using System;
using Chicken.Environment;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Allocators
{
    public interface IAllocator
    {
        ObstaclePlacement GrabSpace(Environment.ObstacleGrid grid, Random rand);

        void Reset();
    }
}
