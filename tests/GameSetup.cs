using System;
using System.Diagnostics;
using System.Linq;
using Chicken;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;

namespace Tests
{
    // The real game, started once for the test run the way Program starts it and run frame by frame until its
    // start is over (the main menu alone on the screen stack). The game loads its parts once in its life (the sound
    // channels register once per process), so every "Game" collection class that needs them takes this fixture.
    public sealed class GameSetup
    {
        private static readonly Lazy<FallingGame> TheGame = new Lazy<FallingGame>(Start);

        // what the start ended with, before any test changed it
        public static string[] ScreensAfterStart { get; private set; }
        public static string SongAfterStart { get; private set; }

        public GameSetup()
        {
            _ = TheGame.Value;
        }

        private static FallingGame Start()
        {
            // a fresh start: no run saved by an earlier exit waits to be resumed
            GameComponents.Instance.DeleteStateFromDisk();

            var game = new FallingGame();
            PhoneApplicationService.Current.Attach(game);

            var clock = Stopwatch.StartNew();
            do
            {
                game.RunOneFrame();
                ScreensAfterStart = GameComponents.Instance.ScreenManager.GetScreens().Select(s => s.GetType().Name).ToArray();
            }
            while (!ScreensAfterStart.SequenceEqual(new[] { "MainMenuScreen" }) && clock.Elapsed < TimeSpan.FromSeconds(30));

            SongAfterStart = MediaPlayer.Queue.ActiveSong?.Name;
            return game;
        }
    }
}
