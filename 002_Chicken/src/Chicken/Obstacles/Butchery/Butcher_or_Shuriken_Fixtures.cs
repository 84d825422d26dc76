/*
 * Butcher life states, and which target a shuriken fixture strikes.
 */
namespace Chicken.Obstacles.Butchery
{
    internal enum EButcherState
    {
        Idle, Throwing, Dead
    }

    internal enum ShurikenFixtureType
    {
        ChickenHitter, ButcherHitter
    }
}
