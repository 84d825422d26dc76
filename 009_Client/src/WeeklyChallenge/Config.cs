/*
 * Supplies the absolute service base address used when a retriever is built from a user id alone.
 */
using System;

namespace WeeklyChallenge
{
    internal static class Config
    {
        internal static readonly Uri WeeklyChallengeServiceBaseUri;

		static Config() {
			WeeklyChallengeServiceBaseUri = new Uri("http://localhost/WeeklyChallengeService", UriKind.Absolute);
		}
    }
}
