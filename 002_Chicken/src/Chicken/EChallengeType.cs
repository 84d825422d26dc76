/*
 * Challenge modes a game can run, with None meaning no challenge.
 */
namespace Chicken
{
    public enum EChallengeType
    {
        None,
        Survival,
        TimeAttack,
        Greuceanu,
    }
}
