namespace Chicken.Experiments
{
    /// <summary>
    /// Marks a thing that floats (Aquarium): it touches only walls and its own kind.
    /// </summary>
    public interface IFloater
    {
    }
}
