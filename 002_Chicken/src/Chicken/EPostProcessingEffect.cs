/*
 * Post-processing effects; None is declared fifth, so its value is four.
 */
namespace Chicken
{
    public enum EPostProcessingEffect
    {
        InvertedColors,
        DrunkEffect,
        DeflectionShockwave,
        EMPShockWave,
        None,
        RadialBlur,
        Pixelated

    }
}
