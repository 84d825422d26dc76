using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.RegularExpressions;
using Chicken;
using GameServer;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using WP7ServiceFramework.DataTypes;

namespace Tests
{
    // The real game, started once for the test run the way Program starts it and run frame by frame until its
    // start is over (the main menu alone on the screen stack). The game loads its parts once in its life (the sound
    // channels register once per process), so every "Game" collection class that needs them takes this fixture.
    public sealed class GameSetup
    {
        /// <summary>
        /// Lazy runs Start once for the whole process, however many test classes create the
        /// fixture.
        /// </summary>
        private static readonly Lazy<FallingGame> TheGame = new Lazy<FallingGame>(Start);

        // what the start ended with, before any test changed it
        public static string[] ScreensAfterStart { get; private set; }
        public static string SongAfterStart { get; private set; }

        // the game services stand-in that the game's settings point at
        public static int ServicesPort { get; private set; }

        public GameSetup()
        {
            _ = TheGame.Value;
        }

        private static FallingGame Start()
        {
            // a fresh start: no run saved by an earlier exit waits to be resumed
            GameComponents.Instance.DeleteStateFromDisk();

            // a later start, against the game services stand-in: the settings beside the game point at it, and the
            // player's id is stored from an earlier start
            ServicesPort = ServicesTests.FreePort();
            // The listener is never stopped; it serves the game for the whole test run.
            new ServicesListener(ServicesPort).Start();
            const string settingsFile = "TitleSpecificSettings.xml";
            File.WriteAllText(settingsFile, Regex.Replace(File.ReadAllText(settingsFile), @"127\.0\.0\.1:\d+", "127.0.0.1:" + ServicesPort));
            IsolatedStorageSettings.ApplicationSettings["ChickenUserId"] = new ChickenGuid { Guid = Guid.NewGuid() };

            var game = new FallingGame();
            PhoneApplicationService.Current.Attach(game);

            // The loop ends when the main menu is alone on the stack or after 30 seconds. On
            // timeout ScreensAfterStart holds the last stack seen, and no failure is raised here.
            var clock = Stopwatch.StartNew();
            do
            {
                game.RunOneFrame();
                ScreensAfterStart = GameComponents.Instance.ScreenManager.GetScreens().Select(s => s.GetType().Name).ToArray();
            }
            while (!ScreensAfterStart.SequenceEqual(new[] { "MainMenuScreen" }) && clock.Elapsed < TimeSpan.FromSeconds(30));

            // This is null when no song is active.
            SongAfterStart = MediaPlayer.Queue.ActiveSong?.Name;
            return game;
        }
    }
}
