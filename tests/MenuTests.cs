using System;
using System.Linq;
using Chicken;
using Chicken.Screens;
using Chicken.Screens.Base;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menus driven as a player drives them: each frame's touches go into TouchPanelHelper, where FallingGame's
    /// Update reads the touch screen, then the game's components update (InputState first, then the screens).
    /// </summary>
    [Collection("Game")]
    public class MenuTests : IClassFixture<GameSetup>
    {
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);

        private TimeSpan _time;
        private int _touchId = 100;

        private void RunFrame(params TouchLocation[] touches)
        {
            _time += Frame;
            var gameTime = new GameTime(_time, Frame);
            TouchPanelHelper.Update(new TouchCollection(touches));
            GameComponents.Instance.Update(gameTime);
            GameComponents.Instance.Draw(gameTime);
        }

        private void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        private void Tap(float x, float y)
        {
            _touchId++;
            RunFrame(new TouchLocation(_touchId, TouchLocationState.Pressed, new Vector2(x, y)));
            RunFrame(new TouchLocation(_touchId, TouchLocationState.Moved, new Vector2(x, y)));
            RunFrame(new TouchLocation(_touchId, TouchLocationState.Released, new Vector2(x, y)));
            RunFrames(60);
        }

        private static GameScreen Top
        {
            get { return GameComponents.Instance.ScreenManager.GetScreens().Last(); }
        }

        /// <summary>
        /// Back to the main menu the way a run's end takes the player there.
        /// </summary>
        private void ShowMainMenu()
        {
            InGameLoadingScreen.LoadMainMenu();
            RunFrames(60);
            Assert.IsType<MainMenuScreen>(Top);
        }

        [Fact]
        public void TheMainMenusStartAndOptionsButtonsOpenTheirScreensOnATap()
        {
            ShowMainMenu();
            // the glass Start button, bottom right
            Tap(400, 700);
            Assert.IsType<LaboratoriesScreen>(Top);

            ShowMainMenu();
            // the Options button, bottom left
            Tap(120, 720);
            Assert.IsType<HelpAndOptionsScreen>(Top);
        }
    }
}
