/*
 * Kinds of special visual effects, from splatters and splashes to full-screen tints, masks and
 * overlays.
 */
namespace Chicken
{
    public enum ESpecialEffect
    {
        BloodSplatter = 0,
        WaterSplash,
        DarkenedScreen,
        FrozenScreen,
        WhiteScreen,
        SickScreen,
        BloodScreen,
        PoisonOverlay,
        Bubbles,
        NinjaMask,
        BlackScreen,
    }
}
