using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using Chicken.Achievements;
using Chicken.Analytics;
using Chicken.Experiments;
using Chicken.Mango;
using Chicken.Score;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Screens.Groups;
using Chicken.Seeds;
using Chicken.Sounds;
using Chicken.Storage;
using Chicken.TheCamera;
using Chicken.Utils;
using GlobalScores.ScoreSubmission;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;

namespace Chicken
{
    /// <summary>
    /// Holds the parts of the game every screen and object reaches for: the screens and their groups, the sounds,
    /// the fonts, the campaign, the user's saved template, the online helpers, the input and the tombstoned state.
    /// FallingGame builds the screen groups; the logo loading screen loads the rest.
    /// </summary>
    public class GameComponents
    {
        public const int SCREEN_WIDTH = 480;
        public const int SCREEN_HEIGHT = 800;

        private const string ContentRoot = "Content";

        /// <summary>
        /// Built the first time the class is touched. The properties stay null until
        /// BuildScreenGroups, LoadDependenciesForMessageBox and LoadContent have run, which is why
        /// Update, Draw and the save path check several of them for null.
        /// </summary>
        private static readonly GameComponents _instance = new GameComponents();

        private readonly StateStore _stateStore;

        // the content that lives as long as the game: fonts, ui sounds, tiles
        private ContentManager _content;

        private DataSynchronizer _dataSynchronizer;
        private bool _dataSynchronizationsPending;

        private GameComponents()
        {
            _stateStore = new StateStore();

            // TombstonedState is replaced by LoadStateFromDisk. GameplayState keeps one dictionary
            // for the whole run and is only cleared, so anything holding it sees it emptied rather
            // than swapped.
            TombstonedState = new Dictionary<string, object>();
            GameplayState = new Dictionary<string, object>();

            StartupMode = ChickenStartupMode.NewInstance;
            // A default GameTime, so code that reads GameTime before the first Update gets an
            // object instead of null.
            GameTime = new GameTime();

            // the screens handle input from the first frame on (the logo loading screen's back button)
            InputState = new InputState();
        }

        #region Properties

        public static GameComponents Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The obstacle polygon type the level data gives the polygons that are only the obstacle's body.
        /// </summary>
        public string DefaultObstaclePolygonType
        {
            get { return "default"; }
        }

        public Game Game { get; set; }
        public GraphicsDeviceManager Graphics { get; set; }
        public GraphicsDevice GraphicsDevice { get; set; }
        public ContentManager CurrentContentManager { get; set; }

        public ScreenManager ScreenManager { get; set; }
        public AlwaysLoadedScreensGroup AlwaysLoadedScreensGroup { get; set; }
        public MenuScreensGroup MenuScreensGroup { get; set; }
        public GameplayScreensGroup GameplayScreensGroup { get; set; }
        public GameplayScreen GameplayScreen { get; set; }

        public ChickenSounds Audio { get; set; }
        public Fonts Fonts { get; set; }
        public GlassPane GlassPane { get; set; }
        public NotificationControl NotificationControl { get; set; }
        public ElasticCamera Camera { get; set; }
        public InputState InputState { get; set; }

        public Campaign Campaign { get; set; }
        public UserTemplate UserTemplate { get; set; }
        public Seeder Seeder { get; set; }
        public AchievementManager AchievementManager { get; set; }
        internal AnalyticsTracker AnalyticsTracker { get; set; }
        internal ScoresSnapshotRetriever ScoresSnapshotRetriever { get; set; }
        internal NetworkChecker NetworkChecker { get; set; }

        /// <summary>
        /// The game time of the current frame.
        /// </summary>
        public GameTime GameTime { get; set; }

        /// <summary>
        /// The total game time of the current frame.
        /// </summary>
        public TimeSpan TotalGameTime { get; set; }

        public ChickenStartupMode StartupMode { get; set; }

        /// <summary>
        /// The state the objects stored for tombstoning (and read back after it), keyed by "TypeName:name".
        /// </summary>
        public Dictionary<string, object> TombstonedState { get; set; }

        /// <summary>
        /// The gameplay snapshot taken at the last checkpoint, saved with the tombstoned state.
        /// </summary>
        public Dictionary<string, object> GameplayState { get; private set; }

        /// <summary>
        /// True while the game is deactivated, until its process is resumed.
        /// </summary>
        public bool IsPaused { get; set; }

        public bool HasNewUnlockLabMessage { get; set; }
        public bool HasNewUnlockEndlessMessage { get; set; }

        /// <summary>
        /// True while the game is not bought. Only the store decides it.
        /// </summary>
        public bool IsTrial
        {
            get { return Guide.IsTrialMode; }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Creates the screen groups; each gets its own content manager, so that unloading one group
        /// leaves the others' content alone.
        /// </summary>
        public void BuildScreenGroups()
        {
            // This must run before LoadDependenciesForMessageBox and LoadContent. Both load into
            // _content and read AlwaysLoadedScreensGroup.
            _content = new ContentManager(Game.Services, ContentRoot);

            AlwaysLoadedScreensGroup = new AlwaysLoadedScreensGroup(new ContentManager(Game.Services, ContentRoot));
            MenuScreensGroup = new MenuScreensGroup(new ContentManager(Game.Services, ContentRoot));
            GameplayScreensGroup = new GameplayScreensGroup(new ContentManager(Game.Services, ContentRoot));
        }

        /// <summary>
        /// Loads what a message box needs, so one can be shown before the rest of the game is loaded:
        /// the fonts, the sounds of the buttons, the always loaded sprite sheet and the glass pane.
        /// </summary>
        public void LoadDependenciesForMessageBox()
        {
            Fonts = new Fonts();
            Fonts.LoadContent(_content);

            Audio = new ChickenSounds();
            Audio.Ui.LoadSounds(_content, SoundConstants.AllUiSounds);

            // The shared data must be loaded first. The glass pane here and the notification
            // control in LoadContent both take its SpriteSheet.
            AlwaysLoadedScreensGroup.LoadSharedData();

            GlassPane = new GlassPane(AlwaysLoadedScreensGroup.SpriteSheet);
        }

        /// <summary>
        /// Loads the rest of the game's components.
        /// </summary>
        public void LoadContent()
        {
            // the service addresses, before anything goes online
            TitleSpecificSettingsReader.ReadSettings();
            XboxLIVESettingsReader.ReadSettings();

            Campaign = new Campaign();

            UserTemplate = new UserTemplate();
            // The template has to exist before the synchronizations start on the next Update. The
            // player's id is read from it then.
            UserTemplate.LoadDataFromStorage();

            Seeder = new Seeder();
            AchievementManager = new AchievementManager();
            AnalyticsTracker = new AnalyticsTracker();
            NetworkChecker = new NetworkChecker();
            ScoresSnapshotRetriever = new ScoresSnapshotRetriever();

            // GraphicsDevice must already be set when LoadContent runs.
            TilesHelper.Initialize(GraphicsDevice, _content);

            NotificationControl = new NotificationControl(AlwaysLoadedScreensGroup.SpriteSheet);
            Camera = new ElasticCamera();

            // the player's id and the scores that are still waiting to be submitted, from the next frame on
            _dataSynchronizer = new DataSynchronizer(this);
            // The synchronizations are only flagged here, not started. Update starts them.
            _dataSynchronizationsPending = true;
        }

        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            GameTime = gameTime;
            TotalGameTime = gameTime.TotalGameTime;

            InputState.Update(gameTime);

            // after the loading frame, when the screens are loaded too: the leaderboards' retrievers, built with them,
            // wait for the player's id that the synchronizer looks up, and a stored id comes at once
            if (_dataSynchronizationsPending)
            {
                // The flag is cleared before the call, so the synchronizations start only once,
                // even if the call throws.
                _dataSynchronizationsPending = false;
                _dataSynchronizer.StartDataSynchronizations();
            }

            // Update can run before LoadContent, while the loading screen is up, and these are
            // null then. ScreenManager is not checked, so it must be set before the first Update.
            if (ScoresSnapshotRetriever != null)
                ScoresSnapshotRetriever.Update(gameTime);

            ScreenManager.Update(gameTime);

            if (NotificationControl != null)
                NotificationControl.Update(gameTime);

            if (Audio != null)
                Audio.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public void Draw(GameTime gameTime)
        {
            ScreenManager.Draw(gameTime);

            if (NotificationControl != null)
            {
                // the notification draws itself at the camera's offset, so it stays on screen;
                // the screens' own camera is given back afterwards
                Jalnonor.Games.Common.Rendering.Camera screensCamera = Renderer.Camera;
                Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera);
                NotificationControl.Draw(gameTime);
                Renderer.EndBatch();
                Renderer.Camera = screensCamera;
            }
        }

        #endregion

        #region Tombstoning

        /// <summary>
        /// The game is leaving the foreground: pause it and save the screen stack and the gameplay state.
        /// </summary>
        public void OnDeactivated()
        {
            // Paused is set before saving, so anything that checks IsPaused while the screens
            // deactivate sees the game as paused.
            IsPaused = true;
            SaveState();
        }

        /// <summary>
        /// The game is closing: save the screen stack and the gameplay state, so the next start can resume the run.
        /// Its music ends with it (a song still streaming while the sound system shuts down crashes it).
        /// </summary>
        public void OnClosing()
        {
            SaveState();

            if (Audio != null)
                Audio.Soundtrack.Stop();
        }

        private void SaveState()
        {
            // This runs first because the screens write their state into TombstonedState here,
            // before it is merged below.
            if (ScreenManager != null)
                ScreenManager.OnDeactivated();

            // the checkpoint snapshot first; what the objects stored while deactivating is newer
            var state = new Dictionary<string, object>(GameplayState);
            foreach (var pair in TombstonedState)
            {
                state[pair.Key] = pair.Value;
            }

            _stateStore.Save(state);

            if (Audio != null)
                Audio.Deactivated();

            if (UserTemplate != null)
                UserTemplate.SaveIss();

            // This runs on every deactivation and closing, including before LoadContent has run.
            GlobalScoreSubmitter.PersistScores();
        }

        /// <summary>
        /// Reads the state saved by the last deactivation or closing back into TombstonedState.
        /// </summary>
        public void LoadStateFromDisk()
        {
            // The saved gameplay snapshot comes back inside TombstonedState. The old snapshot is
            // cleared so the next save cannot merge stale checkpoint entries into it.
            TombstonedState = _stateStore.Load();
            GameplayState.Clear();
        }

        /// <summary>
        /// Deletes the saved state (it has been read back, or the game goes on without it).
        /// </summary>
        public void DeleteStateFromDisk()
        {
            _stateStore.DeleteData();
        }

        /// <summary>
        /// The process was kept alive while deactivated: the state is still in memory, so the screens resume
        /// and the saved copy goes.
        /// </summary>
        public void UndeadProcessResume()
        {
            // Nothing is read from disk here, because the process kept its state in memory.
            IsPaused = false;

            if (ScreenManager != null)
                ScreenManager.UndeadProcessResume();

            DeleteStateFromDisk();
        }

        #endregion
    }
}
