/*
 * Carries the outcome of one retrieval: cancellation, a wrapped error, or whether a challenge
 * exists and, if so, which one.
 */
using System;
using WP7ServiceFramework.DataTypes;

namespace WeeklyChallenge
{
	public class WeeklyChallengeRetrievedEventArgs : EventArgs
    {
		public Exception Error { get; set; }
		public bool Canceled { get; set; }
		public bool HasChallenge { get; set; }
		public WP7ServiceFramework.DataTypes.WeeklyChallenge WeeklyChallenge { get; set; }
    }
}
