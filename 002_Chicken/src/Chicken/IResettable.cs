/*
 * Contract for objects that can be returned to a reset state.
 */
namespace Chicken
{
    interface IResettable
    {
        void Reset();
    }
}
