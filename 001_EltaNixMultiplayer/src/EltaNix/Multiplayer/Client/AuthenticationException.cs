/*
 * Exception type for authentication failures, with an optional inner exception carrying the
 * underlying cause.
 */
using System;

namespace EltaNix.Multiplayer.Client
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string message)
            : base(message)
        {
        }

        public AuthenticationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
