/*
 * Holds one allocated obstacle's world position, rotation, inverse flag and the obstacle data it
 * was built from.
 */
using Microsoft.Xna.Framework;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    public class AllocatorResult
    {
        public Vector2 WorldPosition;
        public float Rotation;
        public bool IsInverse;
        public ObstacleData ObstacleData;
    }
}
