/*
 * Placement locations: left, right, middle, or all of them.
 */
namespace Chicken.Obstacles.Data
{
    public enum ELocation
    {
        Left = 0, Right, Mid, All,
    }
}
