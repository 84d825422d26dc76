/*
 * Submits scores over HTTP to the GlobalScores service on the local port `GameSetup.ServicesPort`,
 * then opens the leaderboards and survival start screens. It runs frames until their asynchronous
 * loads show up. `Submit` waits until the service no longer reports the player as pending, so each
 * screen reads scores that are already stored.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using Chicken;
using Chicken.Screens;
using Chicken.Screens.Base;
using Chicken.UserControls;
using GlobalScores.ScoreSubmission;
using WP7ServiceFramework.DataTypes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The standings and the leaderboards of the game as GameSetup starts it: against the GameServer stand-in, with
    /// the player's id stored.
    /// </summary>
    [Collection("Game")]
    public class LeaderboardsTests : IClassFixture<GameSetup>
    {
        /// <summary>
        /// Runs at most 600 single frames with a 5 ms sleep after each. The final `done()` check
        /// means false is returned only if the condition never held.
        /// </summary>
        private static bool RunFramesUntil(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++)
            {
                Frames.Run(1);
                Thread.Sleep(5);
            }
            return done();
        }

        private static void Submit(ChickenGuid player, long score)
        {
            new GlobalScoreSubmitter(new Uri("http://127.0.0.1:" + GameSetup.ServicesPort + "/GlobalScores"), player)
                .SubmitGlobalScoreAsync((int)ELeaderboardId.ButcherySurvival, score, new byte[8]);
            // The test waits up to 10 s for `ServicesTests.IsPending` to clear for this player,
            // after `Synchronize` and before returning.
            GlobalScoreSubmitter.Synchronize();
            Assert.True(SpinWait.SpinUntil(() => !ServicesTests.IsPending(player), 10000));
        }

        [Fact]
        public void TheLeaderboardsListTheLabsSurvivalBoard()
        {
            GameComponents gc = GameComponents.Instance;
            Submit(gc.UserTemplate.UserId, 1234);
            var screen = (LeaderboardsScreen)gc.AlwaysLoadedScreensGroup[EScreen.Leaderboards];

            // The board is chosen before the screen is added, so its first load asks for that
            // board.
            screen.SelectLeaderboard(ELeaderboardType.SurvivalGlobal, ELaboratoryName.Butchery);
            gc.ScreenManager.AddScreen(screen);
            // The private page list fills once scores arrive, and the wait below watches its
            // count.
            var pages = (IList)typeof(LeaderboardsScreen).GetField("_scorePages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            // the scores, or the connection error's message box
            Assert.True(RunFramesUntil(() => pages.Count > 0 || !(gc.ScreenManager.GetScreens().Last() is LeaderboardsScreen)));
            // The wait also ends when a message box covers the screen, so this check tells a real
            // listing apart from a connection error.
            Assert.IsType<LeaderboardsScreen>(gc.ScreenManager.GetScreens().Last());
            gc.ScreenManager.RemoveAllScreens();
        }

        [Fact]
        public void ASubmittedSurvivalScoresStandingReachesTheSurvivalStartScreen()
        {
            GameComponents gc = GameComponents.Instance;
            Submit(gc.UserTemplate.UserId, 900);
            // A second player with the higher score, 1000000 against the player's 900, puts the
            // player second, hence the "2/" below.
            Submit(new ChickenGuid { Guid = Guid.NewGuid() }, 1000000);

            SurvivalStartScreen.Show(gc.Campaign.LabByName(ELaboratoryName.Butchery).GetEndlessExperimentFactory());
            var standing = (TextBlock)typeof(SurvivalStartScreen).GetField("_tbGlobalPosition", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gc.ScreenManager.GetScreens().Last());
            // Waits until the text leaves its loading string, that is, until the standing has
            // arrived.
            Assert.True(RunFramesUntil(() => standing.Text != Strings.LoadingLdbPosition));
            // the player's standing as the server ranks it, behind the other player
            Assert.Matches("^2/", standing.Text);
            gc.ScreenManager.RemoveAllScreens();
        }
    }
}
