using System.Collections.Generic;
using Chicken.Textures;
using Microsoft.Xna.Framework.Content;

namespace Chicken.Screens.Base
{
    /// <summary>
    /// Owns one ContentManager and the screens built from an id list. LoadSharedData builds the
    /// screens, LoadScreens loads their content, and UnloadContent tears everything down so the
    /// cycle can run again.
    /// </summary>
    public abstract class ScreenGroupBase
    {
        private ContentManager _content;  // content manager for all screens in this group

        protected Dictionary<EScreen, GameScreen> _screens;  // dictionary for saving the screens

        protected bool _loadedShared;  // true once the shared data and the screens, respectively, have been loaded
        protected bool _loadedScreens;

        private EScreen[] _ids;  // the ids of all the screens in this group

        public abstract ISpriteSheet SpriteSheet { get; } // the sprite sheet all screens in this group will use

        /// <summary>
        /// Loads the content that will be shared by all screens in this group (not the screens)
        /// </summary>
        protected abstract void LoadSharedContent();

        #region Ctor
        public ScreenGroupBase(ContentManager cm, EScreen[] allIds)
        {
            _content = cm;
            _ids = allIds;

            // Capacity is only a hint. Ids that IdToScreen maps to null get no entry, so the
            // dictionary may hold fewer screens than there are ids.
            _screens = new Dictionary<EScreen, GameScreen>(_ids.Length);

            _loadedShared = false;
        }
        #endregion

        #region Properties
        public ContentManager Content
        {
            get { return _content; }
        }

        protected EScreen[] Ids
        {
            get { return _ids; }
        }

        public bool Loaded
        {
            get { return _loadedShared && _loadedScreens; }
        }

        public GameScreen this[EScreen id]
        {
            // Throws KeyNotFoundException for an id with no constructed screen. That happens
            // before LoadSharedData, after UnloadContent, or for an id IdToScreen does not map.
            get { return _screens[id]; }
        }
        #endregion

        /// <summary>
        /// Returns the screen for the [id] parameter cast as the [T] parameter.
        /// It assumes you know what you are doing by asking for for a certain T from a certain id;
        /// If it fails it will throw some kind of exception.
        /// </summary>
        /// <typeparam name="T">Must inherit GameScreen; Specifies a certain type of GameScreen</typeparam>
        /// <param name="id">The EScreen used to create the desired GameScreen</param>
        /// <returns>The GameScreen cast as T</returns>
        public T GetScreen<T>(EScreen id) where T : GameScreen
        {
            // An explicit cast, so asking for a T the stored screen is not throws
            // InvalidCastException.
            T screen = (T)this[id];

            return screen;
        }

        /// <summary>
        /// Returns true if [id] is associated with a screen in the screengroup, false otherwise
        /// </summary>
        /// <param name="id">A valid ScreenGroups ID</param>
        /// <returns></returns>
        public bool HasId(EScreen id)
        {
            // Checks the id list only. It answers true even before any screen is constructed, and
            // for ids that produce no screen.
            foreach (var i in _ids)
            {
                if (i == id) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Loads any data that is common to all screens
        /// </summary>
        public void LoadSharedData()
        {
            // If shared data is already loaded, no need to reload
            if (_loadedShared) { return; }

            // Set before loading so that anything loaded through the current content manager lands
            // in this group's manager, which UnloadContent later unloads.
            GameComponents.Instance.CurrentContentManager = _content;

            LoadSharedContent();
            // Screens are built after the shared content, so the shared content already exists
            // when their constructors run.
            ConstructScreens();

            _loadedShared = true;
        }

        /// <summary>
        /// Constructs the screens in the order they were provided in the ids array
        /// </summary>
        private void ConstructScreens()
        {
            foreach (var id in _ids)
            {
                var screen = IdToScreen(id, this);

                if (screen != null)
                {
                    // Dictionary.Add throws on a repeated key, so allIds must not contain the same
                    // id twice.
                    _screens.Add(id, screen);
                }
            }
        }

        /// <summary>
        /// Loads the content for all the constructed screens (does not load shared content)
        /// </summary>
        public virtual void LoadScreens()
        {
            // If the screens are loaded, no need to reload
            if (_loadedScreens) { return; }

            foreach (var screen in _screens.Values)
            {
                screen.LoadContent();
            }

            _loadedScreens = true;
        }

        /// <summary>
        /// Loads all the data in the group - including screens and their shared data
        /// </summary>
        public void LoadAll()
        {
            LoadSharedData();
            LoadScreens();
        }

        /// <summary>
        /// Unloads all the data in the group - including screens and their shared data
        /// </summary>
        public virtual void UnloadContent()
        {
            if (!_loadedShared) { return; }

            UnloadSharedContent();

            if (_loadedScreens)
            {
                // Walks the id list rather than the dictionary, so screens unload in the order
                // they were given. TryGetValue skips ids that produced no screen.
                foreach (var id in _ids)
                {
                    GameScreen screen;

                    if (_screens.TryGetValue(id, out screen))
                    {
                        screen.UnloadContent();
                    }
                }
            }

            // Cleared so the next LoadSharedData can Add fresh screens without duplicate-key
            // exceptions.
            _screens.Clear();

            // Releases every asset loaded through this group's manager, both shared and
            // per-screen.
            _content.Unload();

            // Both flags are reset so LoadAll or LoadSharedData performs a full reload next time.
            _loadedShared = false;
            _loadedScreens = false;
        }

        protected abstract void UnloadSharedContent();

        /// <summary>
        /// Takes an [id] and a [group] and returns the GameScreens of type [id] and adds 
        /// group as it's "member of" variable. When you add a screen to ScreenGroups.cs
        /// you will have to add it to this switch
        /// </summary>
        /// <param name="id">An ID in the ScreenIds enum</param>
        /// <param name="group">The ScreenGroupBase this screen should belong to</param>
        /// <returns></returns>
        public static GameScreen IdToScreen(EScreen id, ScreenGroupBase group)
        {
            // Every EScreen a group lists must have a case here. Otherwise it falls to default,
            // returns null, and ConstructScreens silently leaves it out.
            switch (id)
            {
                case EScreen.ChangeSkin:
                    return new ChangeSkinScreen(group);

                case EScreen.Seed:
                    return new SeedScreen(group);

                case EScreen.LogoLoading:
                    return new LogoLoadingScreen(group);

                case EScreen.Gameplay:
                    return new Gameplay.GameplayScreen(group);

                case EScreen.MainMenu:
                    return new MainMenuScreen(group);

                case EScreen.Loading:
                    return new InGameLoadingScreen(group);

                case EScreen.Campaign:
                    return new CampaignScreen(group);

                case EScreen.Achievements:
                    return new AchievementsScreen(group);

                case EScreen.Overlay:
                    return new OverlayScreen(group);

                case EScreen.Leaderboards:
                    return new LeaderboardsScreen(group);

                case EScreen.ExperimentCompleted:
                    return new ExperimentCompletedScreen(group);

                case EScreen.ExperimentFailed:
                    return new ExperimentFailedScreen(group);

                case EScreen.ExperimentPaused:
                    return new ExperimentPausedScreen(group);

                case EScreen.EndlessFailed:
                    return new EndlessFailedScreen(group);

                case EScreen.EndlessPaused:
                    return new EndlessPausedScreen(group);

                case EScreen.Extras:
                    return new ExtrasScreen(group);

                case EScreen.HelpAndOptions:
                    return new HelpAndOptionsScreen(group);

                case EScreen.Cotw:
                    return new CotwScreen(group);

                case EScreen.TrialOverlay:
                    return new TrialOverlayScreen(group);

                case EScreen.Laboratories:
                    return new LaboratoriesScreen(group);

                case EScreen.CotWPaused:
                    return new COTWPauseScreen(group);

                case EScreen.CotWFailed:
                    return new COTWFailedScreen(group);

                case EScreen.Credits:
                    return new CreditsScreen(group);

                case EScreen.Ringtones:
                    return new RingtoneScreen(group);

                case EScreen.HowToPlay:
                    return new HowToPlayScreen(group);

                case EScreen.Upsell:
                    return new UpsellScreen(group);

                default:
                    return null;
            }
        }
    }
}
