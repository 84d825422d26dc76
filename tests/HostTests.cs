/*
 * Drives the shared game instance, `GameComponents.Instance`, through `Frames` to check what the
 * game hands to and takes from its phone host. It reaches private members by reflection: the
 * ringtone chooser, `Game`'s activation handlers and the logo screen's launch check. Each test
 * changes shared state and puts it back in a `finally`: the trial flag, the pause flag and saved
 * state, the launch parameters, and the language setting with the UI culture. It does this because
 * every test in the "Game" collection sees the same instance.
 */
using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Chicken;
using Chicken.Experiments;
using Chicken.Screens;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Where the game meets its phone host: the ringtone chooser, switching away and back, the saved language.
    /// </summary>
    [Collection("Game")]
    public class HostTests : IClassFixture<GameSetup>
    {
        /// <summary>
        /// Binding flags for the non-public instance fields and methods read below, on
        /// `RingtoneScreen`, its player, `Game` and `LogoLoadingScreen`.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public void APaidInstallOfARingtoneHandsItsFileToTheChooserAndDeletesIt()
        {
            GameComponents gc = GameComponents.Instance;
            // Takes the paid path. The `finally` sets trial mode back to true so later tests in
            // the collection see it on again.
            Guide.IsTrialMode = false;
            try
            {
                Frames.ShowMainMenu();
                // The ringtone screen goes on top of the main menu, and the 60 frames let it
                // settle before it is checked as the top screen.
                gc.ScreenManager.AddScreen(gc.MenuScreensGroup[EScreen.Ringtones]);
                Frames.Run(60);
                var ringtones = Assert.IsType<RingtoneScreen>(Frames.Top);

                // the first ringtone's install button, right of its name
                Frames.Tap(445, 215);

                // The player's field is read through its runtime type, so the test does not depend
                // on the player's declared type.
                object player = typeof(RingtoneScreen).GetField("_player", Private).GetValue(ringtones);
                var chooser = (SaveRingtoneTask)player.GetType().GetField("_saveRingtoneChooser", Private).GetValue(player);
                // The chooser's `Source` must name the isolated-storage file written for the
                // chooser.
                Assert.Equal(new Uri("isostore:/Ringtone_main.mp3"), chooser.Source);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // `Tap` runs 90 frames after the release, and by then the file must already be
                    // gone from the store.
                    Assert.False(store.FileExists("Ringtone_main.mp3"));
                }
                // Removes the screen so the next test does not start with it on the stack.
                gc.ScreenManager.RemoveScreen(ringtones);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void SwitchingAwayPausesARunAndComingBackShowsItPaused()
        {
            GameComponents gc = GameComponents.Instance;
            Game game = gc.Game;
            ExperimentFactory factory = gc.Campaign.FactoryByName(EExperiment.TrialTutorial1);
            // Clears the screens and unloads the gameplay group so the tutorial's data is loaded
            // anew rather than reused.
            gc.ScreenManager.RemoveAllScreens();
            gc.GameplayScreensGroup.UnloadContent();
            InGameLoadingScreen.LoadGameplayScreenData(gc.Seeder.RandomSeedForExperiment(EExperiment.TrialTutorial1), factory, false);
            GameplayScreen run = gc.GameplayScreen;
            // Lets the run's play time advance before the switch.
            Frames.Run(30);
            try
            {
                // the game's window loses the focus, as MonoGame reports it
                typeof(Game).GetMethod("OnDeactivated", Private).Invoke(game, new object[] { game, EventArgs.Empty });
                // Play time is captured after deactivation, and 30 more frames must leave it
                // unchanged, showing the clock stopped.
                TimeSpan playTime = run.PlayTime;
                Frames.Run(30);
                Assert.True(gc.IsPaused);
                Assert.Equal(playTime, run.PlayTime);

                typeof(Game).GetMethod("OnActivated", Private).Invoke(game, new object[] { game, EventArgs.Empty });
                Frames.Run(30);
                Assert.False(gc.IsPaused);
                Assert.IsType<ExperimentPausedScreen>(Frames.Top);
                // Coming back must keep the very same `GameplayScreen` instance instead of loading
                // another.
                Assert.Same(run, gc.ScreenManager.GetScreens().OfType<GameplayScreen>().Single());
            }
            finally
            {
                // Clears the pause flag, the saved state on disk and the tombstoned state, so no
                // later start finds this test's run.
                gc.IsPaused = false;
                gc.DeleteStateFromDisk();
                gc.TombstonedState.Clear();
            }
        }

        [Fact]
        public void AStartWithArgumentsButNoStartPageStaysOnTheMainMenu()
        {
            GameComponents gc = GameComponents.Instance;
            Frames.ShowMainMenu();
            // Puts the argument into `gc.Game.LaunchParameters`, which the `finally` cleans up.
            Program.HandLaunchParameters(gc.Game, new[] { "SessionID=1" });
            try
            {
                // what the logo screen does once it has put the main menu in
                var logo = new LogoLoadingScreen(gc.AlwaysLoadedScreensGroup);
                // Calls the logo screen's private launch check directly with the stored parameters
                // instead of running the whole logo screen.
                typeof(LogoLoadingScreen).GetMethod("InspectLaunchParams", Private).Invoke(logo, new object[] { gc.Game.LaunchParameters });
                Frames.Run(30);
                Assert.IsType<MainMenuScreen>(Frames.Top);
            }
            finally
            {
                gc.Game.LaunchParameters.Remove("SessionID");
            }
        }

        [Fact]
        public void TheLanguageChosenInTheOptionsIsTheUICultureOfTheNextStart()
        {
            GameComponents gc = GameComponents.Instance;
            // Kept so the `finally` can restore the culture the other tests run under.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                // Deutsch chosen in the options, saved as HelpAndOptionsScreen saves it
                gc.UserTemplate.Settings.Language = "de";
                gc.UserTemplate.UpdateUserSettings(gc.UserTemplate.Settings);

                // Must read the saved setting back and set the current UI culture from it, which
                // the assert checks by its two-letter name.
                FallingGame.ApplySavedLanguage();
                Assert.Equal("de", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
            finally
            {
                // Clears the saved language and saves it, so the next start uses no stored
                // language.
                gc.UserTemplate.Settings.Language = null;
                gc.UserTemplate.UpdateUserSettings(gc.UserTemplate.Settings);
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}
