namespace Chicken.Experiments
{
    /// <summary>
    /// Marks a floater that also hits the chicken.
    /// </summary>
    public interface IChickenHitterFloater : IFloater
    {
    }
}
