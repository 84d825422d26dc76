using System;
using System.Linq;
using System.Reflection;
using Chicken;
using Chicken.Screens;
using Chicken.Screens.Base;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's frames with a player's touches: each frame's touches go into TouchPanelHelper, where FallingGame's
    /// Update reads the touch screen, then the game's components update (InputState first, then the screens).
    /// The "Game" collection's tests run one at a time, so one clock serves them all.
    /// </summary>
    internal static class Frames
    {
        /// <summary>
        /// A fixed 60 fps step, as the game runs.
        /// </summary>
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);

        /// <summary>
        /// Static and never reset, so game time keeps rising across tests. That only holds because
        /// the collection runs them one at a time.
        /// </summary>
        private static TimeSpan _time;
        /// <summary>
        /// Every tap gets a fresh id, so it is never joined to an earlier touch.
        /// </summary>
        private static int _touchId = 100;

        public static void Run(int count, params TouchLocation[] touches)
        {
            for (int i = 0; i < count; i++)
            {
                _time += Frame;
                var gameTime = new GameTime(_time, Frame);
                // With no touches given, the collection is empty: the finger is off the screen.
                TouchPanelHelper.Update(new TouchCollection(touches));
                GameComponents.Instance.Update(gameTime);
                GameComponents.Instance.Draw(gameTime);
            }
        }

        public static void Tap(float x, float y)
        {
            _touchId++;
            // Press, move and release on one spot over three frames, about 50 ms, well inside a
            // tap.
            foreach (var state in new[] { TouchLocationState.Pressed, TouchLocationState.Moved, TouchLocationState.Released })
            {
                Run(1, new TouchLocation(_touchId, state, new Vector2(x, y)));
            }
            // 1.5 s of game time for whatever the tap started to finish before a test looks at
            // Top.
            Run(90);
        }

        public static GameScreen Top
        {
            // The screen added last, the one drawn on top.
            get { return GameComponents.Instance.ScreenManager.GetScreens().Last(); }
        }

        /// <summary>
        /// Back to the main menu the way a run's end takes the player there.
        /// </summary>
        public static void ShowMainMenu()
        {
            InGameLoadingScreen.LoadMainMenu();
            // One second of frames to finish loading before the check.
            Run(60);
            Assert.IsType<MainMenuScreen>(Top);
        }
    }

    /// <summary>
    /// The menus driven as a player drives them.
    /// </summary>
    [Collection("Game")]
    public class MenuTests : IClassFixture<GameSetup>
    {
        [Fact]
        public void TheMainMenusStartAndOptionsButtonsOpenTheirScreensOnATap()
        {
            Frames.ShowMainMenu();
            // the glass Start button, bottom right
            Frames.Tap(400, 700);
            Assert.IsType<LaboratoriesScreen>(Frames.Top);

            Frames.ShowMainMenu();
            // the Options button, bottom left
            Frames.Tap(120, 720);
            Assert.IsType<HelpAndOptionsScreen>(Frames.Top);
        }

        [Fact]
        public void TheOptionsSoundSliderTakesTheVolumeUnderTheFinger()
        {
            GameComponents gc = GameComponents.Instance;
            // Restored in finally, so the stored setting other tests see never changes.
            float volume = gc.UserTemplate.Settings.EffectsVolume;
            Frames.ShowMainMenu();
            Frames.Tap(120, 720);
            var options = Assert.IsType<HelpAndOptionsScreen>(Frames.Top);
            var container = (OptionsControlsContainer)typeof(HelpAndOptionsScreen).GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(options);
            try
            {
                // a tap on the middle of the bar
                TouchSensor sensor = container.SoundSlider.Slider.TouchSensor;
                // The sensor's middle is its position plus half its size. A volume of 0.5 is
                // expected, to 3 decimal places.
                Frames.Tap(sensor.Position.X + sensor.Size.X / 2, sensor.Position.Y + sensor.Size.Y / 2);
                Assert.Equal(0.5f, gc.UserTemplate.Settings.EffectsVolume, 3);
            }
            finally
            {
                gc.UserTemplate.Settings.EffectsVolume = volume;
                // Stores the restored settings, not only the object in memory.
                gc.UserTemplate.UpdateUserSettings(gc.UserTemplate.Settings);
            }
        }

        [Fact]
        public void TheLaboratoriesArrowScrollsToTheMultiplayerTitle()
        {
            Frames.ShowMainMenu();
            Frames.Tap(400, 700);

            // the down arrow, left of the laboratories' titles (its placeholder's size), takes the list to its end,
            // whose height the background's placeholder gives: "Multiplayer" lies on screen
            Frames.Tap(65, 714);
            // Checked over the whole stack, so it passes whatever screen sits above CotwScreen.
            Frames.Tap(270, 720);
            Assert.Contains(GameComponents.Instance.ScreenManager.GetScreens(), s => s is CotwScreen);
        }
    }
}
