using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.Screens.Base
{
    /// <summary>
    /// Keeps screens as a stack. Index 0 is the bottom and the last element is the top, which is
    /// the only screen that can take input.
    /// </summary>
    public class ScreenManager
    {
        public int ScreensCount { get { return _screens.Count; } }

        public bool HasTombstonedScreenIds { get { return this.HasTombstonedData(); } }
        public EScreen[] TombstonedScreenIds { get { return this.GetTombstoned<EScreen[]>(); } }

        private List<GameScreen> _screens = new List<GameScreen>();
        private List<GameScreen> _screensTemp = new List<GameScreen>();

        public delegate void ScreenChangedHandler(GameScreen screen);
        public event ScreenChangedHandler ScreenChanged;

        /// <summary>
        /// Loads the screens.
        /// </summary>
        public void LoadScreens()
        {
            // When no ids were stored, an empty array sends loading down the menu path.
            EScreen[] tombstoned = HasTombstonedScreenIds ? TombstonedScreenIds : new EScreen[0];

            var gcs = GameComponents.Instance;
            // The always-loaded group is loaded first, whichever branch follows.
            gcs.AlwaysLoadedScreensGroup.LoadAll();
            if (tombstoned.Length > 0)
                LoadTombstonedScreens(tombstoned, gcs);

            else
                gcs.MenuScreensGroup.LoadAll();
        }

        /// <summary>
        /// Loads the tombstoned screens.
        /// </summary>
        /// <param name="lastIds">The last ids.</param>
        /// <param name="gcs">The GCS.</param>
        private void LoadTombstonedScreens(EScreen[] lastIds, GameComponents gcs)
        {
            // The first group that has the id wins. Every stored id must belong to one of these
            // groups, or screen stays null.
            ScreenGroupBase[] groups = new ScreenGroupBase[] { gcs.MenuScreensGroup, gcs.AlwaysLoadedScreensGroup, gcs.GameplayScreensGroup };
            // Ids are walked from last to first and each one is inserted at index 0, so the stored
            // order comes back unchanged. For example, [MainMenu, Gameplay, Paused] inserts
            // Paused, then Gameplay below it, then MainMenu at the bottom.
            for (int i = lastIds.Length - 1; i >= 0; i--)
            {
                EScreen id = lastIds[i];
                GameScreen screen = null;
                foreach (ScreenGroupBase group in groups)
                {
                    if (group.HasId(id))
                    {
                        group.LoadAll();
                        screen = group[id];
                        break;
                    }
                }
                InsertScreen(screen, 0, true, false);
            }
        }

        /// <summary>
        /// Unloads the content.
        /// </summary>
        public void UnloadContent()
        {
            foreach (var e in _screens)
            {
                e.UnloadContent();
            }
        }

        /// <summary>
        /// Updates the screens
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Iterate a copy, because screens can add or remove screens during their own update.
            // RemoveScreen also drops the removed screen from this copy.
            _screensTemp.Clear();
            GameComponents gcs = GameComponents.Instance;
            foreach (GameScreen screen in _screens)
            {
                _screensTemp.Add(screen);
            }

            int firstUncoveredIndex = FindFirstUncoveredIndex();
            for (int i = 0; i < _screensTemp.Count; i++)
            {
                GameScreen screen = _screensTemp[i];
                // Screens below the topmost non-popup, non-exiting screen are told another screen
                // has focus. When every screen is a popup or exiting, the index is -1 and none
                // are.
                bool otherHasFocus = i < firstUncoveredIndex;
                // Only the top screen is uncovered.
                bool covered = i < _screensTemp.Count - 1;

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!covered && !otherHasFocus)
                    {
                        // Check if is trial and screen is not available in trial
                        bool isTrialMode = gcs.IsTrial;
                        // In trial mode a screen flagged as unavailable in trial gets no input,
                        // but it still updates below.
                        if (!isTrialMode || !screen.IsNotAvailableInTrial)
                        {
                            screen.HandleInput(gcs.InputState);
                        }
                    }
                }

                screen.Update(gameTime, covered, otherHasFocus);
            }
        }

        private int FindFirstUncoveredIndex()
        {
            for (int i = _screensTemp.Count - 1; i >= 0; i--)
            {
                if (!_screensTemp[i].IsPopup && !_screensTemp[i].IsExiting)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Renders the screens.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Draw(GameTime gameTime)
        {
            Renderer.Clear(Color.Black);
            foreach (GameScreen screen in _screens)
            {
                // The sync reset runs for every screen, including hidden ones that are skipped
                // afterwards.
                screen.ResetUpdateDrawSync();
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                // Drawn bottom to top, so the top screen ends up drawn last.
                screen.Draw(gameTime);
            }
        }

        #region Manage Screens

        public void AddScreen(GameScreen screen)
        {
            AddScreen(screen, true, true);
        }

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        /// <param name="screen">The screen.</param>
        public void AddScreen(GameScreen screen, bool triggerUpdate, bool reset = true)
        {
            if (reset)
                screen.Reset();
            screen.ScreenManager = this;
            screen.IsExiting = false;
            screen.IsEntering = true;

            if (_screens.Count > 0)
            {
                _screens[_screens.Count - 1].OnLostFocus();
            }

            // If this is a popup we don't need to recalculate 
            // to see which is the last screen for triggering events
            if (!screen.IsPopup)
            {
                // Covering walks down from the old top and stops after the first non-popup,
                // inclusive, because screens under that one are already covered.
                for (int i = _screens.Count - 1; i >= 0; i--)
                {
                    GameScreen s = _screens[i];
                    s.OnCovered();

                    if (!s.IsPopup)
                        break; // If it's not a popup it will cover screens below so no point in calling OnCovered on those screens
                }
            }

            _screens.Add(screen);
            screen.ScreenState = ScreenState.TransitionOn;
            screen.TransitionPosition = 1f;

            // A screen added on top is never covered and no other screen has focus, so it always
            // gains focus.
            OnAddScreen(screen, triggerUpdate, false, false);
        }

        /// <summary>
        /// Inserts a screen at the desired index.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="index">The index.</param>
        /// <param name="triggerUpdate">if set to <c>true</c> [trigger update].</param>
        /// <param name="reset">if set to <c>true</c> [reset].</param>
        /// <param name="isModalScreen">if set to <c>true</c> the screen takes the focus from the screen below it.</param>
        /// <param name="isPopup">if given, whether the screen is a popup (the screens below stay visible).</param>
        public void InsertScreen(GameScreen screen, int index, bool triggerUpdate = true, bool reset = true, bool isModalScreen = false, bool? isPopup = null)
        {
            if (isPopup.HasValue)
                screen.IsPopup = isPopup.Value;

            // Inserting at the end is the same as adding. There, the old top loses focus whatever
            // isModalScreen says.
            if (index == _screens.Count)
            {
                AddScreen(screen, triggerUpdate, reset);
            }
            else
            {
                if (reset)
                    screen.Reset();
                screen.ScreenManager = this;
                screen.IsExiting = false;

                // A modal screen takes the focus from the screen it goes on top of (AddScreen does that for the top one)
                if (isModalScreen && index > 0)
                    _screens[index - 1].OnLostFocus();

                // A non-popup is covered if any non-popup sits at or above its index. A popup is
                // never counted as covered here.
                bool covered = false;
                if (!screen.IsPopup)
                {
                    for (int i = index; i < _screens.Count; i++)
                    {
                        if (!_screens[i].IsPopup)
                        {
                            covered = true;
                            break;
                        }
                    }
                    if (!covered)
                    {
                        // Screens below the inserted one become covered
                        for (int i = 0; i < index; i++)
                        {
                            GameScreen s = _screens[i];
                            s.OnCovered();
                        }
                    }
                }
                
                // Here index is always below Count, so this is true and the inserted screen does
                // not gain focus. An index above Count makes Insert throw.
                bool otherHasFocus = index < _screens.Count;
                _screens.Insert(index, screen);

                bool covered2 = covered;
                OnAddScreen(screen, triggerUpdate, otherHasFocus, covered2);
            }
        }

        private void OnAddScreen(GameScreen screen, bool triggerUpdate, bool otherHasFocus, bool covered)
        {
            // OnShown always runs. Focus is gained only when the screen is neither covered nor
            // behind a focused screen.
            screen.OnShown();
            if (!covered && !otherHasFocus)
            {
                screen.OnGainedFocus();
            }

            if (triggerUpdate)
            {
                ForceUpdate(screen, otherHasFocus, covered);
            }

            // ScreenChanged is raised last, after any forced update.
            if (ScreenChanged != null)
                ScreenChanged(screen);
        }

        public void ForceUpdate(GameScreen screen, bool otherHasFocus, bool covered)
        {
            GameComponents gcs = GameComponents.Instance;
            screen.Update(gcs.GameTime, otherHasFocus, covered);
        }

        /// <summary>
        /// Removes from a copy, bottom to top, so the loop is not broken by the list changing.
        /// </summary>
        public void RemoveAllScreens()
        {
            foreach (GameScreen screen in GetScreens())
                RemoveScreen(screen);
        }

        /// <summary>
        /// The copy is walked bottom to top and removal stops once one screen is left, so the top
        /// survives. For example, [A, B, C] leaves [C].
        /// </summary>
        public void RemoveAllScreensExceptTop()
        {
            GameScreen[] screens = GetScreens();
            foreach (GameScreen screen in screens)
            {
                if (_screens.Count > 1)
                    RemoveScreen(screen);
            }
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        /// <param name="screen">The screen</param>
        public void RemoveScreen(GameScreen screen)
        {
            int index = _screens.IndexOf(screen);
            // Only the top screen holds focus, so only it is told it lost focus.
            if (index == _screens.Count - 1)
            {
                screen.OnLostFocus();
            }

            screen.OnRemoving();
            _screens.Remove(screen);
            TriggerScreenManagementEvents(index, screen);

            // Method is called by screen's update so clean it because it's no longer actual
            _screensTemp.Remove(screen);
        }

        private void TriggerScreenManagementEvents(int index, GameScreen screen)
        {
            // Removing the bottom screen fires no focus or uncover events on the others.
            if (index == 0)
                return;

            // After removal, index equals Count exactly when the removed screen was the top one.
            // The new top then takes focus.
            if (_screens.Count > 0 && index == _screens.Count)
            {
                _screens[_screens.Count - 1].OnGainedFocus();
            }

            if (!screen.IsPopup)
            {
                // Check to see if there still exists a screen that's not a popup and is higher than
                // the current screen. This screen is only in the process of removing but the update
                // function is used to remove screens, so it's not there. (if we do screens count
                // we will also get the removed screen and it's not good)
                bool wasCovering = false;
                for (int i = _screens.Count - 1; i >= index; i--)
                {
                    if (!_screens[i].IsPopup)
                    {
                        wasCovering = true;
                        break;
                    }
                }

                if (wasCovering)
                    return;

                for (int i = index - 1; i >= 0; i--)
                {
                    _screens[i].OnUncovered();

                    if (!_screens[i].IsPopup)
                        return; // If current screen is not a popup then no more screens are uncovered that's why we stop
                }
            }
        }

        /// <summary>
        /// Pops from the top down and keeps the first matching screen. If nothing matches, every
        /// screen has already been removed before the exception is thrown.
        /// </summary>
        public void PopScreensUntil(Predicate<GameScreen> isDesiredScreen)
        {
            GameScreen[] screens = GetScreens();
            for (int i = screens.Length - 1; i >= 0; i--)
            {
                var screen = screens[i];

                if (isDesiredScreen(screen))
                    return;

                RemoveScreen(screen);
            }
            throw new ArgumentException("No screen matching predicate was found");
        }

        #endregion

        internal bool IsOnStack(GameScreen screen)
        {
            return _screens.Contains(screen);
        }

        internal bool IsOnStack(Type screenType)
        {
            return _screens.Any(scr => scr.GetType() == screenType);
        }

        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than returning the real screens list, so screens can safely
        /// modify the collection.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return _screens.ToArray();
        }

        public int ScreenIndex(GameScreen screen)
        {
            for (int i = 0; i < _screens.Count; i++)
            {
                if (_screens[i] == screen)
                    return i;
            }
            return -1;
        }

        internal void OnDeactivated()
        {
            // Ids are collected bottom to top, which is the order LoadTombstonedScreens restores.
            List<EScreen> screenIds = new List<EScreen>();
            foreach (var screen in _screens)
            {
                // Flagged screens are neither stored nor sent OnDeactivated.
                if (screen.DontTombstoneMeBro)
                    continue;

                EScreen id = ScreenId(screen);
                screenIds.Add(id);
                screen.OnDeactivated();
            }

            this.StoreForTombstoning(screenIds.ToArray());
        }

        /// <summary>
        /// Keys are exact runtime types, so a subclass needs its own entry.
        /// </summary>
        private static Dictionary<Type, EScreen> _screenIds = new Dictionary<Type, EScreen>()
        {
            { typeof(InGameLoadingScreen), EScreen.Loading},
            { typeof(GameplayScreen), EScreen.Gameplay},
            { typeof(ChangeSkinScreen), EScreen.ChangeSkin},
            { typeof(SeedScreen), EScreen.Seed},
            { typeof(AchievementsScreen), EScreen.Achievements},
            { typeof(MainMenuScreen), EScreen.MainMenu},
            { typeof(CampaignScreen), EScreen.Campaign},
            { typeof(LeaderboardsScreen), EScreen.Leaderboards},
            { typeof(HelpAndOptionsScreen), EScreen.HelpAndOptions},
            { typeof(CotwScreen), EScreen.Cotw},
            { typeof(ExtrasScreen), EScreen.Extras},
            { typeof(UpsellScreen), EScreen.Upsell},
            { typeof(RingtoneScreen), EScreen.Ringtones},
            { typeof(CreditsScreen), EScreen.Credits},
            { typeof(LaboratoriesScreen), EScreen.Laboratories},
            { typeof(ExperimentCompletedScreen), EScreen.ExperimentCompleted},
            { typeof(ExperimentFailedScreen), EScreen.ExperimentFailed},
            { typeof(ExperimentPausedScreen), EScreen.ExperimentPaused},
            { typeof(EndlessFailedScreen), EScreen.EndlessFailed},
            { typeof(EndlessPausedScreen), EScreen.EndlessPaused},
            { typeof(LogoLoadingScreen), EScreen.LogoLoading},
            { typeof(TrialOverlayScreen), EScreen.TrialOverlay},
            { typeof(COTWFailedScreen), EScreen.CotWFailed},
            { typeof(COTWPauseScreen), EScreen.CotWPaused}
        };

        /// <summary>
        /// Maps a screen to a screen id
        /// </summary>
        /// <param name="scr">The screen.</param>
        public static EScreen ScreenId(GameScreen scr)
        {
            // The dictionary indexer throws KeyNotFoundException for a screen type with no entry.
            return _screenIds[scr.GetType()];
        }

        public void UndeadProcessResume()
        {
            // Works on a copy so screens can change the stack while resuming.
            _screensTemp.Clear();
            _screensTemp.AddRange(_screens);

            foreach (GameScreen screen in _screensTemp)
            {
                screen.UndeadProcessResume();
            }
        }
    }
}
