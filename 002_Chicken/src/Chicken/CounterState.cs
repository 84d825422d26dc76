/*
 * Three counter states: holding still, counting up or counting down.
 */
namespace Chicken
{
    public enum CounterState
    {
        Static,
        CountingUp,
        CountingDown
    }
}
