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
using Jalnonor.Games.Common.Input;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Where the game meets its phone host: the ringtone chooser, switching away and back, the saved language.
    /// </summary>
    [Collection("Game")]
    public class HostTests : IClassFixture<GameSetup>
    {
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private TimeSpan _time;
        private int _touchId = 200;

        private void RunFrames(int count, params TouchLocation[] touches)
        {
            for (int i = 0; i < count; i++)
            {
                _time += Frame;
                var gameTime = new GameTime(_time, Frame);
                TouchPanelHelper.Update(new TouchCollection(touches));
                GameComponents.Instance.Update(gameTime);
                GameComponents.Instance.Draw(gameTime);
            }
        }

        private void Tap(float x, float y)
        {
            _touchId++;
            foreach (var state in new[] { TouchLocationState.Pressed, TouchLocationState.Moved, TouchLocationState.Released })
            {
                RunFrames(1, new TouchLocation(_touchId, state, new Vector2(x, y)));
            }
            RunFrames(30);
        }

        private static GameScreen Top
        {
            get { return GameComponents.Instance.ScreenManager.GetScreens().Last(); }
        }

        [Fact]
        public void APaidInstallOfARingtoneHandsItsFileToTheChooserAndDeletesIt()
        {
            GameComponents gc = GameComponents.Instance;
            Guide.IsTrialMode = false;
            try
            {
                InGameLoadingScreen.LoadMainMenu();
                RunFrames(60);
                gc.ScreenManager.AddScreen(gc.MenuScreensGroup[EScreen.Ringtones]);
                RunFrames(60);
                var ringtones = Assert.IsType<RingtoneScreen>(Top);

                // the first ringtone's install button, right of its name
                Tap(445, 215);

                object player = typeof(RingtoneScreen).GetField("_player", Private).GetValue(ringtones);
                var chooser = (SaveRingtoneTask)player.GetType().GetField("_saveRingtoneChooser", Private).GetValue(player);
                Assert.Equal(new Uri("isostore:/Ringtone_main.mp3"), chooser.Source);
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    Assert.False(store.FileExists("Ringtone_main.mp3"));
                }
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
            gc.ScreenManager.RemoveAllScreens();
            gc.GameplayScreensGroup.UnloadContent();
            InGameLoadingScreen.LoadGameplayScreenData(gc.Seeder.RandomSeedForExperiment(EExperiment.TrialTutorial1), factory, false);
            GameplayScreen run = gc.GameplayScreen;
            RunFrames(30);
            try
            {
                // the game's window loses the focus, as MonoGame reports it
                typeof(Game).GetMethod("OnDeactivated", Private).Invoke(game, new object[] { game, EventArgs.Empty });
                TimeSpan playTime = run.PlayTime;
                RunFrames(30);
                Assert.True(gc.IsPaused);
                Assert.Equal(playTime, run.PlayTime);

                typeof(Game).GetMethod("OnActivated", Private).Invoke(game, new object[] { game, EventArgs.Empty });
                RunFrames(30);
                Assert.False(gc.IsPaused);
                Assert.IsType<ExperimentPausedScreen>(Top);
                Assert.Same(run, gc.ScreenManager.GetScreens().OfType<GameplayScreen>().Single());
            }
            finally
            {
                gc.IsPaused = false;
                gc.DeleteStateFromDisk();
                gc.TombstonedState.Clear();
            }
        }

        [Fact]
        public void TheLanguageChosenInTheOptionsIsTheUICultureOfTheNextStart()
        {
            GameComponents gc = GameComponents.Instance;
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                // Deutsch chosen in the options, saved as HelpAndOptionsScreen saves it
                gc.UserTemplate.Settings.Language = "de";
                gc.UserTemplate.UpdateUserSettings(gc.UserTemplate.Settings);

                FallingGame.ApplySavedLanguage();
                Assert.Equal("de", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            }
            finally
            {
                gc.UserTemplate.Settings.Language = null;
                gc.UserTemplate.UpdateUserSettings(gc.UserTemplate.Settings);
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}
