/*
 * Causes by which an obstacle can be destroyed, including tapping.
 */
namespace Chicken.Obstacles
{
    public enum EDestructionCause
    {
        Nuke = 0,
        Bunker,
        Bathysphere,
        SuperNinjaChicken,
        TapToDestroy,
    }
}
