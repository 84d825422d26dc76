/*
 * Gameplay session state: running, paused or ended.
 */
namespace Chicken.Screens.Gameplay
{
    public enum EGameplayScreenState
    {
        Running = 0,
        Paused,
        Ended
    }
}
