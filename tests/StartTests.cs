using System;
using System.Diagnostics;
using System.Linq;
using Chicken;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void TheGamePassesItsLogoScreenAndShowsTheMainMenu()
        {
            // a fresh start: no run saved by an earlier exit waits to be resumed
            GameComponents.Instance.DeleteStateFromDisk();

            using (var game = new FallingGame())
            {
                PhoneApplicationService.Current.Attach(game);

                string[] screens;
                var clock = Stopwatch.StartNew();
                do
                {
                    game.RunOneFrame();
                    screens = GameComponents.Instance.ScreenManager.GetScreens().Select(s => s.GetType().Name).ToArray();
                }
                while (!screens.SequenceEqual(new[] { "MainMenuScreen" }) && clock.Elapsed < TimeSpan.FromSeconds(30));

                Assert.Equal(new[] { "MainMenuScreen" }, screens);
                Assert.True(Guide.IsTrialMode);
                Assert.Equal("main_menu", MediaPlayer.Queue.ActiveSong.Name);

                // the player leaves: the game closes, saves its state and stops its music
                game.Exit();
                game.RunOneFrame();
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            }
        }
    }
}
