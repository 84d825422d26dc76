using System;
using Chicken;
using Chicken.Screens.Base;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Tests
{
    // The game's parts the way FallingGame.LoadContent and LogoLoadingScreen.LoadGame set them up, as far as
    // the message box dependencies (fonts, ui sounds, the always loaded sprite sheet): enough for the screens'
    // and experiments' constructors. A class fixture of the "Game" collection's classes.
    public sealed class GameSetup : IDisposable
    {
        private readonly Game _game;

        public GameSetup()
        {
            _game = new Game();
            var graphics = new GraphicsDeviceManager(_game) { PreferredBackBufferWidth = 480, PreferredBackBufferHeight = 800 };
            _game.RunOneFrame();

            Renderer.Setup(_game.GraphicsDevice);

            var gc = GameComponents.Instance;
            gc.Graphics = graphics;
            gc.GraphicsDevice = _game.GraphicsDevice;
            gc.ScreenManager = new ScreenManager();
            gc.Game = _game;
            gc.BuildScreenGroups();
            gc.LoadDependenciesForMessageBox();
        }

        public void Dispose()
        {
            _game.Dispose();
        }
    }
}
