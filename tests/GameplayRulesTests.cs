/*
 * Plays experiments through the shared game instance from GameSetup. StartExperiment clears the
 * screen stack and loads an experiment's gameplay screen, and RunFrames advances it by calling the
 * game's Update and Draw with a fixed 1/60 s step, so every test drives the same objects the game
 * would. Helpers delete or reload the player's save in isolated storage and save the mid-run state
 * and read it back. Tests check obstacle geometry against the level data, levels being built,
 * medals, achievements, collectibles, resuming a run, and the murder interceptors that decide
 * whether a deadly obstacle kills the chicken.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Box2D.XNA;
using Chicken;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Obstacles.Common;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Hatchery;
using Chicken.Player;
using Chicken.Screens;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Seeds;
using Chicken.Storage;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Gameplay rules through the game's own classes: the game's components loaded the way FallingGame and the logo
    /// loading screen load them, then an experiment started the way its start button starts it, run frame by frame.
    /// </summary>
    [Collection("Game")]
    public class GameplayRulesTests : IClassFixture<GameSetup>
    {
        /// <summary>
        /// One frame at 60 frames per second; 3000 frames are 50 seconds of game time.
        /// </summary>
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / 60.0);

        /// <summary>
        /// Total game time within a test; it starts at zero in each test because each test has its
        /// own instance, and grows by one Frame per frame.
        /// </summary>
        private TimeSpan _time;

        /// <summary>
        /// Starts an experiment the way ExperimentDetailedScreen's start button does.
        /// </summary>
        private static GameplayScreen StartExperiment(EExperiment name)
        {
            GameComponents gc = GameComponents.Instance;
            // Fetched before clearing the screens, from the campaign the shared game holds.
            ExperimentFactory factory = gc.Campaign.FactoryByName(name);
            // back from the last experiment, as InGameLoadingScreen.LoadMainMenu leaves it
            gc.ScreenManager.RemoveAllScreens();
            gc.GameplayScreensGroup.UnloadContent();
            // The seed comes from the game's seeder for this experiment's name.
            InGameLoadingScreen.LoadGameplayScreenData(gc.Seeder.RandomSeedForExperiment(name), factory, false);
            // The loading step leaves the new screen in GameComponents, so it is read from there
            // rather than returned by the loader.
            return gc.GameplayScreen;
        }

        /// <summary>
        /// Each frame calls Update then Draw with the same GameTime, as the game loop does;
        /// RunFrames(30) advances half a second.
        /// </summary>
        private void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _time += Frame;
                var gameTime = new GameTime(_time, Frame);
                GameComponents.Instance.Update(gameTime);
                GameComponents.Instance.Draw(gameTime);
            }
        }

        /// <summary>
        /// The next read of the settings comes from the isolated store, as on the next start of the game.
        /// </summary>
        private static void ForgetSettingsInMemory()
        {
            // Clears the static cached settings, so the next access to ApplicationSettings loads
            // them again from the isolated store.
            typeof(IsolatedStorageSettings).GetField("_applicationSettings", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>
        /// Removes the settings file if present, then forgets the cached copy; without the second
        /// step the old values would still be read from memory.
        /// </summary>
        private static void DeleteSaveGame()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists("__ApplicationSettings"))
                {
                    store.DeleteFile("__ApplicationSettings");
                }
            }
            ForgetSettingsInMemory();
        }

        /// <summary>
        /// The game closing mid-run saves what GameComponents.OnClosing saves (without the score queues it also
        /// persists): the screen stack, the checkpoint's gameplay state and what the objects stored. The next start
        /// reads it back, as LogoLoadingScreen.LoadGame does.
        /// </summary>
        private static void CloseMidRunAndReadTheStateBack()
        {
            GameComponents gc = GameComponents.Instance;
            gc.ScreenManager.OnDeactivated();
            // A copy of the gameplay state, with the tombstoned entries added on top; a key in
            // both keeps the tombstoned value.
            var state = new Dictionary<string, object>(gc.GameplayState);
            foreach (var pair in gc.TombstonedState)
            {
                state[pair.Key] = pair.Value;
            }
            new StateStore().Save(state);

            // All screens, loaded content and in-memory state are dropped before loading, so the
            // screens rebuilt afterwards come only from what was saved.
            gc.ScreenManager.RemoveAllScreens();
            gc.GameplayScreensGroup.UnloadContent();
            gc.TombstonedState.Clear();
            gc.LoadStateFromDisk();
        }

        /// <summary>
        /// Walks the body's fixture list by GetNext until it reaches null, yielding each fixture.
        /// </summary>
        private static IEnumerable<Fixture> Fixtures(Body body)
        {
            for (Fixture f = body.GetFixtureList(); f != null; f = f.GetNext())
            {
                yield return f;
            }
        }

        [Fact]
        public void TheTrialLevelsObstaclesGetThePolygonsOfTheLevelData()
        {
            ObstacleDatas datas = ObstacleDatas.LoadData("Data/LevelData.xml");

            // The default polygon type is checked first, since the last assertion counts on it.
            Assert.Equal("default", GameComponents.Instance.DefaultObstaclePolygonType);

            GameplayScreen gs = StartExperiment(EExperiment.TrialTutorial1);
            // the trial's first level: a chunk of corn, then a chunk of saws, fans and spikes
            var obstacles = new List<InLevelObstacle>();
            // Runs frame by frame, up to 3000 frames, until a module of the level holds any
            // obstacle.
            for (int i = 0; i < 3000 && obstacles.Count == 0; i++)
            {
                RunFrames(1);
                obstacles = gs.EnvironmentLevel.LevelChunks.SelectMany(c => c.Modules).SelectMany(m => m.Obstacles).ToList();
            }
            Assert.NotEmpty(obstacles);
            // every obstacle lies within the height of the module that owns it (the module takes it away when it leaves)
            foreach (var module in gs.EnvironmentLevel.LevelChunks.SelectMany(c => c.Modules))
            {
                foreach (var ares in module.Obstacles.SelectMany(o => o.AllocatorResult))
                {
                    // Each placement's world position converted to visual coordinates; its Y must
                    // fall between the start and end of the module that owns it.
                    float y = ares.WorldPosition.WorldToVisual().Y;
                    Assert.InRange(y, module.ModuleStart, module.ModuleEnd);
                }
            }
            foreach (var obstacle in obstacles)
            {
                // The level data entry of the obstacle, found by the name stored with its first
                // placement.
                ObstacleData data = datas.ObstaclesData[obstacle.FirstAres.ObstacleData.Name];
                var fixtures = obstacle.Bodies.SelectMany(Fixtures).ToList();
                // One fixture for each polygon and each circle of the data, counted over all of
                // the obstacle's bodies.
                Assert.Equal(data.Polygons.Length + data.Circles.Length, fixtures.Count);

                foreach (ObstaclePolygon polygon in data.Polygons)
                {
                    // each vertex is the data's point from the wall anchor, in world units (mirrored on the right wall)
                    var expected = polygon.Points.Select(p => p - data.WallAnchor)
                        .Select(p => obstacle.FirstAres.IsInverse ? new Vector2(-p.X, p.Y) : p)
                        .Select(p => p.VisualToWorld()).ToList();
                    // A fixture matches when its user data is the polygon's type, its vertex count
                    // is the same, and every expected vertex lies within 1e-4 of one of its
                    // vertices, in any order.
                    Assert.Contains(fixtures, f => (string)f.GetUserData() == polygon.Type
                        && f.GetShape() is PolygonShape shape && shape.GetVertexCount() == expected.Count
                        && expected.All(v => Enumerable.Range(0, expected.Count).Any(k => Vector2.Distance(shape.GetVertex(k), v) < 1e-4f)));
                }
            }
            // At least one obstacle's first body carries a fixture tagged with the default polygon
            // type.
            Assert.Contains(obstacles, o => Fixtures(o.Bodies[0]).Any(f => (string)f.GetUserData() == GameComponents.Instance.DefaultObstaclePolygonType));
        }

        [Fact]
        public void EveryTrialExperimentBuildsItsLevelFromTheModulesData()
        {
            foreach (ExperimentFactory factory in GameComponents.Instance.Campaign.TrialLaboratory.ExperimentFactories)
            {
                // Two frames are enough for the first chunk of each trial experiment to hold at
                // least one module.
                GameplayScreen gs = StartExperiment(factory.Name);
                RunFrames(2);
                Assert.True(gs.EnvironmentLevel.LevelChunks[0].Modules.Count > 0, factory.Name.ToString());
            }
        }

        [Fact]
        public void AFreshProfileOpensEveryHatcheryExperiment()
        {
            // An empty store, so the template below loads as for a new player.
            DeleteSaveGame();
            try
            {
                GameComponents gc = GameComponents.Instance;
                gc.UserTemplate = new UserTemplate();
                gc.UserTemplate.LoadDataFromStorage();
                Laboratory hatchery = gc.Campaign.Laboratories.Single(l => l.Id == ELaboratoryName.Hatchery);
                // The message names the factory that is locked, if any.
                Assert.All(hatchery.ExperimentFactories, f => Assert.False(f.IsLocked, f.Name.ToString()));
            }
            finally
            {
                DeleteSaveGame();
            }
        }

        [Fact]
        public void TheHatcheryTutorialsOfferTheItemsTheirGoalsNeed()
        {
            // Runs up to 3000 frames until a module of the level matches; the ?. and == true treat
            // chunks that do not exist yet as no match.
            Func<GameplayScreen, Func<BlockModule, bool>, bool> runUntil = (gs, found) =>
            {
                for (int i = 0; i < 3000; i++)
                {
                    RunFrames(1);
                    if (gs.EnvironmentLevel.LevelChunks?.SelectMany(c => c.Modules).Any(found) == true)
                        return true;
                }
                return false;
            };
            // obstacles to survive, barriers to wait for, and power-ups to store beyond the three the experiment gives
            Assert.True(runUntil(StartExperiment(EExperiment.CanChickenSurviveObstacles), m => m.Obstacles.Count > 0));
            Assert.True(runUntil(StartExperiment(EExperiment.CanChickenBePatient), m => m.Obstacles.Count > 0));
            // UseExtraHelp must offer a stored power-up, one whose effect is delayed.
            Assert.True(runUntil(StartExperiment(EExperiment.UseExtraHelp), m => m.Collectibles.Any(c => c.Collectible is DelayedEffectCollectibleFactory)));

            // a run that takes each power-up it meets collects the five its goal asks for
            GameplayScreen run = StartExperiment(EExperiment.InstantPowerups);
            // The bronze goal counts the power-ups to collect.
            int goal = run.Experiment.Factory.Descriptions.BronzeScore;
            // Stops on reaching the goal, on the level's chunks becoming null, or after 20000
            // frames.
            for (int i = 0; i < 20000 && run.Experiment.ExperimentProgressCounter < goal && run.EnvironmentLevel.LevelChunks != null; i++)
            {
                // Moves the chicken onto the nearest collectible whose visual Y is at least its
                // own, so each one in its path is taken.
                float y = run.TestSubject.Position.WorldToVisual().Y;
                InLevelCollectible next = run.EnvironmentLevel.LevelChunks.SelectMany(c => c.Modules).SelectMany(m => m.Collectibles)
                    .Where(c => c.Position.WorldToVisual().Y >= y).OrderBy(c => c.Position.WorldToVisual().Y).FirstOrDefault();
                if (next != null)
                    run.TestSubject.Position = next.Position;
                RunFrames(1);
            }
            // Equal, not at least: the count must stop exactly at the goal.
            Assert.Equal(goal, run.Experiment.ExperimentProgressCounter);
        }

        [Fact]
        public void AFinishedExperimentsMedalFollowsItsThresholdsAndTheBestIsKept()
        {
            DeleteSaveGame();
            try
            {
                    GameComponents gc = GameComponents.Instance;
                // a first start: the template loads from an empty store, as in GameComponents.LoadContent
                gc.UserTemplate = new UserTemplate();
                gc.UserTemplate.LoadDataFromStorage();
                ExperimentDescriptions thresholds = gc.Campaign.FactoryByName(EExperiment.TrialTutorial1).Descriptions;
                // TrialTutorial1's thresholds are 0, 30 and 60, so any finish earns at least
                // bronze.
                Assert.Equal(new[] { 0, 30, 60 }, new[] { thresholds.BronzeScore, thresholds.SilverScore, thresholds.GoldScore });
                Assert.Equal(EMedalType.None, gc.UserTemplate.MedalForExperiment(EExperiment.TrialTutorial1));

                GameplayScreen gs = StartExperiment(EExperiment.TrialTutorial1);
                // 29 earns bronze; 60 earns gold; 30 earns silver, yet the kept medal stays gold
                // because only a better medal replaces the stored one.
                var finishes = new[]
                {
                    (score: thresholds.SilverScore - 1, awarded: EMedalType.Bronze, kept: EMedalType.Bronze),
                    (score: thresholds.GoldScore, awarded: EMedalType.Gold, kept: EMedalType.Gold),
                    (score: thresholds.SilverScore, awarded: EMedalType.Silver, kept: EMedalType.Gold),
                };
                foreach (var finish in finishes)
                {
                    // Five frames let the started or restarted run go before its score is set.
                    RunFrames(5);
                    gs.ScoreKeeper.Score = finish.score;
                    // what the last chunk does when the chicken lands on the pillows
                    gs.OnLevelFinished();

                    Assert.Equal(finish.awarded, gs.Experiment.AwardedMedal);
                    Assert.Equal(finish.kept, gc.UserTemplate.MedalForExperiment(EExperiment.TrialTutorial1));
                    // "Golden start" comes with the first gold medal
                    Assert.Equal(finish.kept == EMedalType.Gold, gc.UserTemplate.IsAchievementUnlocked("firstGoldMedal"));
                    // A new run of the same experiment for the next finish.
                    gs.RestartFromRunning();
                }

                // the next start reads the medal back from the isolated store
                ForgetSettingsInMemory();
                var template = new UserTemplate();
                template.LoadDataFromStorage();
                Assert.Equal(EMedalType.Gold, template.MedalForExperiment(EExperiment.TrialTutorial1));
            }
            finally
            {
                DeleteSaveGame();
            }
        }

        [Fact]
        public void AnAquariumCountGoalIsMetOnReachingItsCountAndAnAchievementMissingFromAnOlderSaveIsStillAwarded()
        {
            DeleteSaveGame();
            try
            {
                GameComponents gc = GameComponents.Instance;
                // a save from before "Golden start" was added to the achievements
                gc.UserTemplate = new UserTemplate();
                gc.UserTemplate.LoadDataFromStorage();
                // The save is written without the achievement and read back, so the template
                // loaded next has no entry for it.
                gc.UserTemplate.LocalAchievements.Remove("firstGoldMedal");
                IsolatedStorageSettings.ApplicationSettings.Save();
                ForgetSettingsInMemory();
                gc.UserTemplate = new UserTemplate();
                gc.UserTemplate.LoadDataFromStorage();

                // collecting exactly the corn bubbles or destroying exactly the obstacles the goal asks for meets it
                foreach (EExperiment name in new[] { EExperiment.CornBubblesCollector, EExperiment.TapToDestroy })
                {
                    GameplayScreen gs = StartExperiment(name);
                    RunFrames(5);
                    // Progress set to exactly BronzeScore, with a score of zero, so the medal can
                    // only come from the count goal.
                    gs.Experiment.ExperimentProgressCounter = gs.Experiment.Factory.Descriptions.BronzeScore;
                    gs.ScoreKeeper.Score = 0;
                    gs.OnLevelFinished();
                    Assert.Equal(EMedalType.Bronze, gs.Experiment.AwardedMedal);
                }

                GameplayScreen run = StartExperiment(EExperiment.TrialTutorial1);
                RunFrames(5);
                // A gold finish must unlock the achievement even though the loaded save had no
                // entry for it.
                run.ScoreKeeper.Score = run.Experiment.Factory.Descriptions.GoldScore;
                run.OnLevelFinished();
                Assert.True(gc.UserTemplate.IsAchievementUnlocked("firstGoldMedal"));
            }
            finally
            {
                DeleteSaveGame();
            }
        }

        [Fact]
        public void ACollectibleTouchedByTheChickenIsCollectedOnceAndStartsItsEffect()
        {
            GameplayScreen gs = StartExperiment(EExperiment.TrialTutorial3);
            RunFrames(2);

            InLevelCollectible collectible = null;
            // Searches up to 3000 frames for a collectible whose effect starts at once.
            for (int i = 0; i < 3000 && collectible == null; i++)
            {
                RunFrames(1);
                collectible = gs.EnvironmentLevel.LevelChunks.SelectMany(c => c.Modules).SelectMany(m => m.Collectibles)
                    .FirstOrDefault(c => c.Collectible is InstantEffectCollectibleFactory);
            }
            Assert.NotNull(collectible);
            var factory = (InstantEffectCollectibleFactory)collectible.Collectible;

            var collected = new List<CollectibleFactory>();
            var started = new List<EEffect>();
            // Collected is a static event, so the handler is removed in finally; left attached it
            // would still collect from later tests.
            CollectibleFactory.CollectedHandler onCollected = c => collected.Add(c);
            CollectibleFactory.Collected += onCollected;
            // Records the effect each StartEffect event names.
            gs.CollectibleEffectManager.StartEffect += (sender, args) => started.Add(args.Effect.Name);
            try
            {
                // the chicken falls into the collectible and stays on it
                for (int i = 0; i < 10; i++)
                {
                    // Placed on the collectible for ten frames in a row, so a second collection
                    // would show up below.
                    gs.TestSubject.Position = collectible.Position;
                    RunFrames(1);
                }
            }
            finally
            {
                CollectibleFactory.Collected -= onCollected;
            }

            // Collected once, even though the chicken touched it on many frames.
            Assert.Single(collected, c => c == factory);
            // Once collected it is removed from its module.
            Assert.DoesNotContain(collectible, collectible.BlockModule.Collectibles);
            // Its effect started exactly once.
            Assert.Single(started, e => e == factory.EffectName);
        }

        [Fact]
        public void ARunLeftMidExperimentIsResumedOnTheNextStart()
        {
            GameComponents gc = GameComponents.Instance;
            GameplayScreen gs = StartExperiment(EExperiment.TrialTutorial1);
            RunFrames(30);
            // The seed of the running run, to compare with the one read back.
            Seed seed = gs.TheSeed;
            try
            {
                CloseMidRunAndReadTheStateBack();
                // the state read back offers to resume, and resumed the screens load from it
                var logo = new LogoLoadingScreen(gc.AlwaysLoadedScreensGroup);
                // HaveSessionToResume is private, so it is called through reflection on a new logo
                // screen over the loaded state.
                Assert.True((bool)typeof(LogoLoadingScreen).GetMethod("HaveSessionToResume", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(logo, null));
                // Rebuilds the screens from the loaded state, as resuming does.
                gc.ScreenManager.LoadScreens();

                GameplayScreen resumed = Assert.Single(gc.ScreenManager.GetScreens().OfType<GameplayScreen>());
                Assert.Equal(EExperiment.TrialTutorial1, resumed.Experiment.Name);
                // The same seed, so the resumed run builds the same level.
                Assert.Equal(seed, resumed.TheSeed);
                // A few frames prove the resumed screen runs.
                RunFrames(5);
            }
            finally
            {
                // The saved state is deleted and the memory copy cleared even on failure, so no
                // later test resumes this run.
                gc.DeleteStateFromDisk();
                gc.TombstonedState.Clear();
            }
        }

        [Fact]
        public void StoredPowerUpsComeBackInTheirPlacesWhenARunIsResumed()
        {
            GameComponents gc = GameComponents.Instance;
            // the experiment hands the chicken three stored power-ups at its start
            StartExperiment(EExperiment.UseExtraHelp);
            RunFrames(30);
            try
            {
                CloseMidRunAndReadTheStateBack();
                gc.ScreenManager.LoadScreens();

                GameplayScreen resumed = Assert.Single(gc.ScreenManager.GetScreens().OfType<GameplayScreen>());
                var triggers = resumed.DelayedEffectManager.Triggers;
                // The three power-ups given at the start must all come back after the reload.
                Assert.Equal(3, triggers.Count);
                for (int i = 0; i < triggers.Count; i++)
                {
                    // where a tap on it is looked for
                    Assert.Equal(resumed.DelayedEffectManager.OffsetOfIndex(i), triggers[i].YOffset);
                }
            }
            finally
            {
                gc.DeleteStateFromDisk();
                gc.TombstonedState.Clear();
            }
        }

        [Fact]
        public void ADeadlyObstacleTouchedByTheChickenKillsItUnlessAMurderInterceptorSaysItMustNotDie()
        {
            GameplayScreen gs = StartExperiment(EExperiment.TrialTutorial1);
            TestSubject chicken = gs.TestSubject;
            // nothing kills the chicken on its way to the obstacle
            ValueItemId onTheWay = ValueItemId.NewId();
            // A keyed entry makes the chicken indestructible until that key is removed.
            chicken.IsIndestructible.Add(onTheWay, true);
            RunFrames(2);

            // a saw, spike or fan of the trial's first level, just below the chicken
            InLevelObstacle obstacle = null;
            // Searches up to 3000 frames for a saw, spike or fan whose first placement lies below
            // the chicken, within 300 visual units.
            for (int i = 0; i < 3000 && obstacle == null; i++)
            {
                RunFrames(1);
                float chickenY = chicken.Position.WorldToVisual().Y;
                obstacle = gs.EnvironmentLevel.LevelChunks.SelectMany(c => c.Modules)
                    .SelectMany(m => m.Obstacles)
                    .FirstOrDefault(o => (o is Saw || o is Spike || o is FanInTheAir)
                        && o.FirstAresWorldPosition.WorldToVisual().Y > chickenY && o.FirstAresWorldPosition.WorldToVisual().Y < chickenY + 300);
            }
            Assert.NotNull(obstacle);
            Body body = obstacle.Bodies[0];
            Shape shape = body.GetFixtureList().GetShape();
            // A point on the obstacle: the mean of a polygon's vertices, or a circle's centre,
            // turned into world coordinates by its body.
            Vector2 onIt = body.GetWorldPoint(shape is PolygonShape polygon
                ? Enumerable.Range(0, polygon.GetVertexCount()).Aggregate(Vector2.Zero, (sum, k) => sum + polygon.GetVertex(k)) / polygon.GetVertexCount()
                : ((CircleShape)shape)._p);
            Vector2 awayFromIt = chicken.Position;
            // From here a touch can kill the chicken again.
            chicken.IsIndestructible.Remove(onTheWay);

            int lives = chicken.NumberOfLives;
            var asked = new List<(string Interceptor, object Murderer)>();
            // asked last (no priority), though added first
            chicken.AddMurderInterceptor((sender, args) => asked.Add(("last", args.Murderer)));
            // keeps the chicken alive as the bunker does: asked first, the others are not asked
            EventHandler<AttemptedChickenMurderEventArgs> bunker = (sender, args) =>
            {
                asked.Add(("bunker", args.Murderer));
                args.ChickenMustNotDie = true;
                args.StopPropagation = true;
            };
            // Priority 0 puts this interceptor first; by stopping propagation it keeps the one
            // added earlier without a priority from being asked.
            chicken.AddMurderInterceptor(bunker, 0);

            // the chicken falls into the obstacle and stays on it
            for (int i = 0; i < 10; i++)
            {
                // Placed on the obstacle for ten frames in a row.
                chicken.Position = onIt;
                RunFrames(1);
            }
            Assert.False(chicken.IsDead);
            Assert.Equal(lives, chicken.NumberOfLives);
            // The bunker was asked with the obstacle as the murderer, and the chicken kept its
            // lives.
            Assert.Contains(("bunker", (object)obstacle), asked);
            Assert.DoesNotContain(asked, a => a.Interceptor == "last");

            // without the bunker the next touch kills it
            chicken.RemoveMurderInterceptor(bunker);
            asked.Clear();
            // Five frames away from the obstacle before being placed on it again.
            for (int i = 0; i < 5; i++)
            {
                chicken.Position = awayFromIt;
                RunFrames(1);
            }
            // Stops as soon as the chicken is dead, so it is touched no more after that.
            for (int i = 0; i < 10 && !chicken.IsDead; i++)
            {
                chicken.Position = onIt;
                RunFrames(1);
            }
            Assert.True(chicken.IsDead);
            // Murderer is recorded as the obstacle's name.
            Assert.Equal(obstacle.Name.ToString(), chicken.Murderer);
            Assert.Equal(lives - 1, chicken.NumberOfLives);
            // With the bunker gone, the remaining interceptor was asked exactly once, with the
            // obstacle as the murderer.
            Assert.Equal(new[] { ("last", (object)obstacle) }, asked);
        }
    }
}
