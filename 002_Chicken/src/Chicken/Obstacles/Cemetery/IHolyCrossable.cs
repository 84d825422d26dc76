/*
 * Contract for objects that have a response to a holy cross.
 */
namespace Chicken.Obstacles.Cemetery
{
    public interface IHolyCrossable
    {
        void RespondToHolyCross();
    }
}
