/*
 * Pairs a Box2D fixture definition with a string tag.
 */
using Box2D.XNA;

namespace Chicken.Obstacles
{
    public class TaggedFixtureDef
    {
        public FixtureDef FixtureDef;
        public string Tag;
    }
}
