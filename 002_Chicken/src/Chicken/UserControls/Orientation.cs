/*
 * Layout orientation with explicit values: horizontal zero, vertical one.
 */
namespace Chicken.UserControls
{
    public enum Orientation
    {
        Horizontal = 0,Vertical = 1
    }
}
