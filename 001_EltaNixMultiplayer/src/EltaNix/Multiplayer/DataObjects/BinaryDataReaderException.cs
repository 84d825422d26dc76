/*
 * IOException subtype with the standard constructors, so handlers catching IOException also catch
 * it while others can single it out.
 */
using System;
using System.IO;

namespace EltaNix.Multiplayer.DataObjects
{
    public class BinaryDataReaderException : IOException
    {
        public BinaryDataReaderException()
        {
        }

        public BinaryDataReaderException(string message)
            : base(message)
        {
        }

        public BinaryDataReaderException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
