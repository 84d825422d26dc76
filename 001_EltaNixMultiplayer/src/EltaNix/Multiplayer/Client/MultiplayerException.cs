/*
 * Exception type built only from a message together with an inner exception.
 */
using System;

namespace EltaNix.Multiplayer.Client
{
    public class MultiplayerException : Exception
    {
        public MultiplayerException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
