/*
 * Two selectable chicken types; the first has value zero.
 */
namespace Chicken.Player
{
    public enum EChickenType
    {
        ChickenNr1 = 0, ChickenNr666,
    }
}
