/*
 * Exception that passes its message unchanged to the base Exception.
 */
using System;

namespace Chicken
{
    public class WTFException : Exception
    {
        public WTFException(string wtfMessage)
            : base(wtfMessage)
        { }
    }
}
