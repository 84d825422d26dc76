/*
 * Horizontal text alignment, left or right, with explicit values zero and one.
 */
namespace Chicken.HUD.TimeSlowingDialogs
{
    public enum TextAlign
    {
        Left = 0,
        Right = 1
    }
}
