/*
 * Combines any number of filter parts into one Box2D contact filter, so a pair of fixtures
 * collides only if every registered part agrees. Ray casts are not filtered.
 */
using System.Collections.Generic;
using Box2D.XNA;

namespace Chicken
{
    /// <summary>
    /// Collision filtering information.
    /// </summary>
    /// <remarks>
    /// This is an extension of Box2d.XNA.ContactFilter.
    /// </remarks>
    public class ContactFilter : Box2D.XNA.IContactFilter
    {
        public void AddFilterPart(IContactFilterPart fp)
        {
            _contactFilters.Add(fp);
        }

        public bool RemoveFilterPart(IContactFilterPart fp)
        {
            return _contactFilters.Remove(fp);
        }

        public bool ShouldCollide(Fixture fixtureA, Fixture fixtureB)
        {
            // Parts are asked in the order they were added, and the first veto stops the loop.
            // With no parts registered, every pair collides.
            foreach (var fp in _contactFilters)
            {
                if (!fp.ShouldCollide(fixtureA, fixtureB))
                {
                    return false;
                }
            }
            return true;
        }

        public bool RayCollide(object userData, Fixture fixture)
        {
            // Every fixture is reported as hit by rays, whatever the user data.
            return true;
        }

        private List<IContactFilterPart> _contactFilters = new List<IContactFilterPart>();
    }
}
