/*
 * Ways text may be scaled against its container; one is defined.
 */
namespace Jalnonor.Games.Common.UserControls
{
    public enum TextScaling
    {
        DoNotGoBelowContainerWidth
    }
}
