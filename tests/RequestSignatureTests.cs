/*
 * Pins the Base64 signatures that the weekly-challenge and global-scores message hashers give for
 * one fixed user id, so any change to how either builds or keys its hash fails here.
 */
using System;
using GlobalScoresServiceClient.Hashing;
using WeeklyChallengeServiceClient.Hashing;
using Xunit;

namespace Tests
{
    public class RequestSignatureTests
    {
        private static readonly Guid UserId = new Guid("11111111-2222-3333-4444-555555555555");

        [Fact]
        public void RequestsAreSignedWithTheServiceKey()
        {
            // The global-scores arguments 0, 10, 1 mirror the leaderboard, page size and page
            // order that the retriever calls use elsewhere.
            Assert.Equal("BZTdXQUlJ6ISd2sUiS6MWwuvljFkx6w54azaRiEFUdU=",
                WeeklyChallengeMessageHasher.ComputeHashGetWeeklyChallenge(UserId));
            Assert.Equal("Eew6FlQ4/Ve9CIZSTiqgBHdCMHb47Q4TI/a/ta4lq5A=",
                GlobalScoresMessageHasher.ComputeHashGetGlobalScores(UserId, 0, 10, 1));
        }
    }
}
