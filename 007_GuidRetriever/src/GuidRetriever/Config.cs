/*
 * Holds the default base address used when GuidRetriever is built without one.
 */
using System;

namespace GuidRetriever
{
    internal static class Config
    {
        internal static readonly Uri GlobalScoresServiceBaseUri = new Uri("http://localhost/GuidService");
    }
}
