using System;

namespace Chicken.Score.Initializers
{
    /// <summary>
    /// Raised by an initializer (IInitializer.InitializationError) that could not get ready.
    /// </summary>
    public class InitializationException : Exception
    {
    }
}
