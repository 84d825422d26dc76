using System;
using System.Linq;
using Chicken;
using Chicken.Screens;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The placeholder sprites' sizes give the touch areas and scroll ranges the screens take from them; driven by taps
    /// as in MenuTests.
    /// </summary>
    [Collection("Game")]
    public class LayoutTests : IClassFixture<GameSetup>
    {
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);

        private TimeSpan _time;
        private int _touchId = 200;

        private void RunFrame(params TouchLocation[] touches)
        {
            _time += Frame;
            var gameTime = new GameTime(_time, Frame);
            TouchPanelHelper.Update(new TouchCollection(touches));
            GameComponents.Instance.Update(gameTime);
            GameComponents.Instance.Draw(gameTime);
        }

        private void Tap(float x, float y)
        {
            _touchId++;
            RunFrame(new TouchLocation(_touchId, TouchLocationState.Pressed, new Vector2(x, y)));
            RunFrame(new TouchLocation(_touchId, TouchLocationState.Moved, new Vector2(x, y)));
            RunFrame(new TouchLocation(_touchId, TouchLocationState.Released, new Vector2(x, y)));
            for (int i = 0; i < 90; i++)
                RunFrame();
        }

        [Fact]
        public void TheLaboratoriesArrowScrollsToTheMultiplayerTitle()
        {
            InGameLoadingScreen.LoadMainMenu();
            for (int i = 0; i < 60; i++)
                RunFrame();
            Tap(400, 700);
            Assert.IsType<LaboratoriesScreen>(GameComponents.Instance.ScreenManager.GetScreens().Last());

            // the down arrow, left of the laboratories' titles, takes the list to its end: "Multiplayer" lies on screen
            Tap(65, 714);
            Tap(270, 720);
            Assert.Contains(GameComponents.Instance.ScreenManager.GetScreens(), s => s is CotwScreen);
        }
    }
}
