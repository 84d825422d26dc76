namespace Chicken.Score.Initializers
{
    /// <summary>
    /// The player could not be signed in to Xbox LIVE.
    /// </summary>
    public class XBLSignInInitializationException : InitializationException
    {
    }
}
