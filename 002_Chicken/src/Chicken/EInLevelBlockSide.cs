/*
 * Side selector for in-level blocks: either side, left or right.
 */
namespace Chicken
{
    public enum EInLevelBlockSide
    {
        Any,
        Left,
        Right
    }
}
