namespace Chicken.Score.Initializers
{
    /// <summary>
    /// The player's Guid for the global leaderboards could not be retrieved.
    /// </summary>
    public class GuidInitializationException : InitializationException
    {
    }
}
