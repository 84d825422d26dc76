/*
 * Where a simple obstacle goes: the middle, the whole area, or along a wall.
 */
namespace Chicken.Obstacles.Data
{
    public enum SimpleObstacleLocation
    {
        Mid = 0, WholeArea, WallAnywhere, WallStart, WallEnd
    }
}
