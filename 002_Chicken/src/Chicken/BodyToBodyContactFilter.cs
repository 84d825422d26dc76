/*
 * Blocks contact between one fixed pair of bodies, whichever fixture comes first, and lets every
 * other pair collide.
 */
using Box2D.XNA;

namespace Chicken
{
    public class BodyToBodyContactFilter : IContactFilterPart
    {
        public BodyToBodyContactFilter(Body bodyA, Body bodyB)
        {
            _bodyA = bodyA;
            _bodyB = bodyB;
        }

        public bool ShouldCollide(Fixture fixtureA, Fixture fixtureB)
        {
            // For example, with (A,B) stored, the fixture pairs (A,B) and (B,A) both return false.
            return !((fixtureA.GetBody() == _bodyA && fixtureB.GetBody() == _bodyB) || (fixtureA.GetBody() == _bodyB && fixtureB.GetBody() == _bodyA));
        }

        private Body _bodyA;
        private Body _bodyB;
    }
}
