/*
 * Menu sound identifiers, including idle and looping static noise.
 */
namespace Chicken.Sounds
{
        public enum MenuSounds
        {
            Horn = 0,
            StaticNoiseIdle,
            StaticNoiseLoop,
            MenuSequenceLoop
        }
}
