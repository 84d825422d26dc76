/*
 * Checks what GameSetup recorded after starting the game: it ends on the main menu alone, in trial
 * mode, playing the main-menu song.
 */
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class StartTests : IClassFixture<GameSetup>
    {
        [Fact]
        public void TheGamePassesItsLogoScreenAndShowsTheMainMenu()
        {
            Assert.Equal(new[] { "MainMenuScreen" }, GameSetup.ScreensAfterStart);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("main_menu", GameSetup.SongAfterStart);
        }
    }
}
