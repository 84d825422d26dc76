/*
 * One Box2D contact filter rule that decides whether two fixtures should collide.
 */
using Box2D.XNA;

namespace Chicken
{
    public interface IContactFilterPart
    {
        bool ShouldCollide(Fixture fixtureA, Fixture fixtureB);
    }
}
