/*
 * Names the fonts the game can select as enum values, grouped by typeface, with several CartonSix
 * and SFCartoonist variants that differ by numeric suffix.
 */
namespace Chicken
{
    public enum EFont
    {
        Huggable,
        Catenary,

        CartonSix40,
        CartonSix36,
        CartonSix46,

        CartonSix54,
        CartonSix52,
        ObjectivesFont,

        SFCartoonist18,
        SFCartoonist24,
        SFCartoonist36,
        SFCartoonist40,
        LabTitle,
        CartonSixReallyLarge,
        Cartonsix19,
        BonusScoreFont,
        MultiplierFont,
        CartonSix,
        HashuFontLarger
    }
}
