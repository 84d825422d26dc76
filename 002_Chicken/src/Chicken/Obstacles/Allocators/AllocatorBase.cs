/*
 * Converts a LocationResult found on the obstacle grid into an AllocatorResult with rotation and
 * world position. The position is chosen at random along the location's direction vector so that
 * the space above and below the obstacle's anchor stays inside the segment. Subclasses supply
 * GrabSpace; the static helpers build on one another, with ToAllocatorResult(LocationResult,
 * Vector2, float, Random) doing the placement.
 */
using System;

using Microsoft.Xna.Framework;

using Chicken.Environment;
using Chicken.Obstacles.Data;
using Chicken.Extensions;

namespace Chicken.Obstacles.Allocators
{
    public abstract class AllocatorBase : IAllocator
    {
        public abstract ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand);

        public virtual void Reset() { }

        public static AllocatorResult ToAllocatorResult(LocationResult locationResult, Vector2 origin, float height, Random r)
        {
            var allocatorResult = new AllocatorResult();
            allocatorResult.IsInverse = locationResult.IsInverse;

            // Rotation follows the segment direction, except Mid locations, which stay upright.
            float rotation = VectorExtensions.GetAngle(Vector2.Zero, locationResult.DirectionAndLength);
            if (locationResult.Location == ELocation.Mid)
                rotation = 0f;

            allocatorResult.Rotation = rotation;

            const float ExtraSpacingUp = 50f;

            float originTop = origin.Y;
            float originBottom = height - origin.Y;

            // Both values are used as fractions of the segment: the part above the anchor, padded
            // by 50 units, and the part below it.
            float originDispTop = VectorExtensions.RatioOfHeightProjectionToLength(locationResult.DirectionAndLength, originTop + ExtraSpacingUp);
            float originDispBottom = VectorExtensions.RatioOfHeightProjectionToLength(locationResult.DirectionAndLength, originBottom);

            // The anchor lands at a random point between those margins; top 0.2, bottom 0.3 and a
            // draw of 0.5 give a shift of 0.25, placing it at 0.45 along the segment.
            float shift = (float)r.NextDouble() * (1f - originDispTop - originDispBottom);

            allocatorResult.WorldPosition = VectorExtensions.VisualToWorld(locationResult.VisualPosition + (originDispTop + shift) * locationResult.DirectionAndLength);

            return allocatorResult;
        }
        public static AllocatorResult ToAllocatorResult(LocationResult locationResult, ObstacleData od, Random r)
        {
            var res = ToAllocatorResult(locationResult, od.WallAnchor, od.Height, r);
            res.ObstacleData = od;
            return res;
        }

        public static AllocatorResult ToFloatingAllocatorResult(LocationResult res, float deltaFromWall, Random rand)
        {
            // Placement uses a fixed anchor of (50, 50) and height 100 instead of real obstacle
            // data.
            AllocatorResult ar = ToAllocatorResult(res, new Vector2(50f), 100f, rand);
            Vector2 sep = VectorExtensions.VisualToWorld(new Vector2(deltaFromWall, 0f));
            // The result moves deltaFromWall visual units away from the wall: added for Left,
            // subtracted for Right, unchanged for other locations.
            if (res.Location == ELocation.Left)
                ar.WorldPosition += sep;
            else if (res.Location == ELocation.Right)
                ar.WorldPosition -= sep;
            return ar;
        }
    }
}
