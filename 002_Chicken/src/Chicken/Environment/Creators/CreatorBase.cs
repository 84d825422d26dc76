/*
 * Base for creator classes, keeping the Generator given at construction.
 */
namespace Chicken.Environment.Creators
{
    public abstract class CreatorBase
    {
        protected Generator Generator;

        protected CreatorBase(Generator gen)
        {
            Generator = gen;
        }
    }
}
