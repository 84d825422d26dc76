/*
 * Medal tiers with explicit values, ordered from none up to gold.
 */
namespace Chicken.Storage
{
    public enum EMedalType
    {
        None = 0,Bronze = 1,Silver = 2,Gold = 3
    }
}
