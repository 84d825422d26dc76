using System;
using Chicken;
using Chicken.Screens.Base;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Tests
{
    // The game's parts the way FallingGame.LoadContent and LogoLoadingScreen.LoadGame set them up, as far as
    // the message box dependencies (fonts, ui sounds, the always loaded sprite sheet): enough for the screens'
    // and experiments' constructors. The game does this once in its life (the sound channels register once per
    // process), so it is done once for the test run, by the first "Game" collection class that takes this fixture.
    public sealed class GameSetup
    {
        private static readonly Lazy<Game> TheGame = new Lazy<Game>(SetUp);

        public GameSetup()
        {
            _ = TheGame.Value;
        }

        private static Game SetUp()
        {
            var game = new Game();
            var graphics = new GraphicsDeviceManager(game) { PreferredBackBufferWidth = 480, PreferredBackBufferHeight = 800 };
            game.RunOneFrame();

            Renderer.Setup(game.GraphicsDevice);

            var gc = GameComponents.Instance;
            gc.Graphics = graphics;
            gc.GraphicsDevice = game.GraphicsDevice;
            gc.ScreenManager = new ScreenManager();
            gc.Game = game;
            gc.BuildScreenGroups();
            gc.LoadDependenciesForMessageBox();
            return game;
        }
    }
}
