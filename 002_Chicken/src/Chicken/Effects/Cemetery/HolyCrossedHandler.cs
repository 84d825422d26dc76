/*
 * Delegate type for handlers that receive an IHolyCrossable object.
 */
using Chicken.Obstacles.Cemetery;

namespace Chicken.Effects.Cemetery
{
    public delegate void HolyCrossedHandler(IHolyCrossable ihc);
}
