/*
 * Shows the weekly challenge popup. It lays out fixed sprites and labels, then on each showing
 * asks a remote service for the current weekly challenge and the player's leaderboard position,
 * and fills in the countdown, the position and the start action as the answers arrive. OnShown
 * first makes sure a user GUID exists through GuidRetrievalStatus before it creates the weekly
 * challenge retriever, since that retriever needs the user id. Each result handler unsubscribes
 * itself, and OnRemoving unsubscribes and cancels anything still pending. The challenge handler
 * and Update share the countdown fields and the start button state under one lock. The
 * leaderboards button built in that handler is queued and only added to Controls from Update, and
 * the start button stays disabled until a challenge with a parsable config arrives.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Chicken.Achievements;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Screens.Base;
using Chicken.Score;
using Chicken.Textures;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Utils;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using WeeklyChallenge;
using WeeklyChallenge.Exceptions;
using WP7ServiceFramework.DataTypes;
using ChallengeOfTheWeek = Chicken.COTW.ChallengeOfTheWeek;
using Button = Chicken.UserControls.FancyButtons.Button;
using ChallengeOfTheWeekConfig = Chicken.COTW.ChallengeOfTheWeekConfig;

namespace Chicken.Screens
{
    class CotwScreen : SlidingPopUpScreen
    {
        #region Variables
        private GameComponents _components = GameComponents.Instance;

        private Button _btnLeaderboards;
        private StartButton _btnStart;

        /// <summary>
        /// Countdown shown in _remainingTime. It is set from the retrieved challenge, reduced by
        /// each frame's elapsed time while the start button is enabled, and never allowed below
        /// zero.
        /// </summary>
        private TimeSpan _remainingCotWTime;
        /// <summary>
        /// Time accumulated since the countdown text was last rewritten; Update rewrites the text
        /// once this reaches a whole second and then resets it to zero.
        /// </summary>
        private TimeSpan _elapsedCotWTime;

        /// <summary>
        /// Guards the two countdown fields and the button setup between Update and the weekly
        /// challenge handler.
        /// </summary>
        private readonly object _locker = new object();

        private readonly Vector2 StartButtonPos = new Vector2(352, 684);
        private readonly Vector2 RemainingTimePos = new Vector2(232, 245);
        private readonly Vector2 YourPositionPos = new Vector2(232, 320);

        private readonly Vector2 BtnLeaderboardsPos = new Vector2(340, 264);

        private readonly Vector2 UnderlineTopPos = new Vector2(128, 104);
        private readonly Vector2 TitleIconPos = new Vector2(72, 96);
        private readonly Vector2 TitleIconContainerPos = new Vector2(27, 51);
        private readonly Vector2 RemainingTimeContainerPos = new Vector2(71, 174);
        private readonly Vector2 PurposeContainerPos = new Vector2(73, 372);

        /// <summary>
        /// Offsets are added to the matching container position, so each label is placed relative
        /// to its box rather than to the screen.
        /// </summary>
        private readonly Vector2 TBRemainingTimeTextOffset = new Vector2(10);
        private readonly Vector2 TBYourPositionOffset = new Vector2(10, 100);
        private readonly Vector2 TBPurposeOFExperimentTextOffset = new Vector2(10);
        private readonly Vector2 TBSurviveOffset = new Vector2(177, 148);
        private readonly Vector2 TBMakeAGreatScoreOffset = new Vector2(177, 178);

        /// <summary>
        /// Controls created by the weekly challenge handler wait here until the next Update adds
        /// them. OnRemoving clears the list so a queued button is not added after the screen
        /// closes.
        /// </summary>
        private List<IControl> _controlsToAddAfterUpdate; 

        /// <summary>
        /// Created on the first showing where a user GUID is available, then reused by later
        /// showings.
        /// </summary>
        private WeeklyChallengeRetriever _weeklyChallengeRetriever;

        /// <summary>
        /// Shows loading text until the scores snapshot arrives, and is kept centred on
        /// YourPositionPos by moving its top-left back by half its size.
        /// </summary>
        private TextBlock _cotwPosition;
        /// <summary>
        /// Shows loading, error, no-challenge or countdown text. Every change re-runs ScaleToFit
        /// and resets Origin, because the origin is half the unscaled size of whatever text it now
        /// holds.
        /// </summary>
        private TextBlock _remainingTime;
        #endregion

        public CotwScreen(ScreenGroupBase sgb)
            : base(sgb, true)
        {
            // Popup that slides in from StartPosition in a fixed direction and dims what lies
            // beneath it toward a 0.6 fade target.
            DontTombstoneMeBro = true;
            IsPopup = true;
            RandomDirection = false;
            StartPosition = new Vector2(480, 0);
            FadeToBlackTarget = 0.6f;
            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Created first so that Update, which reads this list every frame, and
            // CreateLeaderboardsButton never find it null.
            _controlsToAddAfterUpdate = new List<IControl>();

            CreateBackgroundAndTitle();

            #region COTW
            const string remainingTime = "survival_start_room_number";
            const string surviveContainer = "survival_purpose_box";

            ISpriteSheet sheet = _components.AlwaysLoadedScreensGroup.SpriteSheet;

            StaticSprite spriteRemainingTime = sheet.GetSprite(remainingTime);
            spriteRemainingTime.Position = RemainingTimeContainerPos;
            StaticSprite spurpose = sheet.GetSprite(surviveContainer);
            spurpose.Position = PurposeContainerPos;

            // The three box labels share one font and a 400-wide text area, each placed from its
            // container by its own offset.
            SpriteFont conte30 = _components.Fonts[EFont.SFCartoonist18];
            TextBlock tRemainingTime = new TextBlock(Strings.RemainingTime, conte30, Color.Black, 400.0f) { Position = RemainingTimeContainerPos + TBRemainingTimeTextOffset };
            TextBlock tYaPos = new TextBlock(Strings.YourPosition, conte30, Color.Black, 400.0f) { Position = RemainingTimeContainerPos + TBYourPositionOffset };
            TextBlock tWhatToDo = new TextBlock(Strings.PurposeOfExperiment, conte30, Color.Black, 400.0f) { Position = PurposeContainerPos + TBPurposeOFExperimentTextOffset };

            SpriteFont conte24 = _components.Fonts[EFont.SFCartoonist24];
            // Each description line is centred on its offset point: Origin is half the unscaled
            // size and Position is the point itself, so a shorter or scaled string stays centred
            // in the box.
            TextBlock tWhatToDoDescriptionPartOne = new TextBlock(Strings.SurviveAsLongAsPossible.ToUpperInvariant(), conte24, Color.White, 335.0f);
            tWhatToDoDescriptionPartOne.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
            tWhatToDoDescriptionPartOne.Origin = tWhatToDoDescriptionPartOne.UnscaledSize * 0.5f;
            tWhatToDoDescriptionPartOne.Position = PurposeContainerPos + TBSurviveOffset;

            TextBlock tWhatToDoDescriptionPartTwo = new TextBlock(Strings.MakeAGreatScore, EFont.SFCartoonist24, Color.Black, 335.0f);
            tWhatToDoDescriptionPartTwo.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
            tWhatToDoDescriptionPartTwo.Origin = tWhatToDoDescriptionPartTwo.UnscaledSize * 0.5f;
            tWhatToDoDescriptionPartTwo.Position = PurposeContainerPos + TBMakeAGreatScoreOffset;

            // Animated flag loaded from content and drawn from the shared sheet, 16 right and 8
            // below the purpose box's position.
            AnimationClip clipZip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\survival_goal");
            AnimatedClip controlZip = new AnimatedClip();
            controlZip.LoadContent(sheet, clipZip, "left_checkpoint_flag", 0);
            controlZip.Position = new Vector2(89, 380);

            Controls.Add(spriteRemainingTime);
            Controls.Add(spurpose);
            Controls.Add(tRemainingTime);
            Controls.Add(tYaPos);
            Controls.Add(tWhatToDoDescriptionPartOne);
            Controls.Add(tWhatToDoDescriptionPartTwo);
            Controls.Add(tWhatToDo);
            Controls.Add(controlZip);

            SpriteFont conte36 = _components.Fonts[EFont.CartonSix36];

            // Both live labels start with the loading text. The position label is centred through
            // its top-left, while _remainingTime is centred through its Origin.
            _cotwPosition = new TextBlock(Strings.LoadingLdbPosition, conte36, Color.Black, 400.0f);
            _cotwPosition.Position = YourPositionPos - _cotwPosition.Size / 2f;

            _remainingTime = new TextBlock(Strings.LoadingLdbPosition, conte36, Color.Black, 310.0f);
            _remainingTime.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
            _remainingTime.Position = RemainingTimePos;
            _remainingTime.Origin = _remainingTime.UnscaledSize/2.0f;

            Controls.Add(_cotwPosition);
            Controls.Add(_remainingTime);
            #endregion

            // The start button is added last and starts disabled; only a successfully parsed
            // challenge enables it.
            CreateStartButton();
        }

        private void CreateBackgroundAndTitle()
        {
            // Background and title icon come from the always-loaded group's sheet; the underline
            // and icon container come from this screen's own SpriteSheet.
            StaticSprite background = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("ExperimentBackground");
            background.Position = Vector2.Zero;

            StaticSprite underlineTop = SpriteSheet.GetSprite("underline_top");
            underlineTop.Position = UnderlineTopPos;
            
            Controls.Add(background);
            Controls.Add(underlineTop);

            StaticSprite titleIcon = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("COTWIcon");
            titleIcon.Position = TitleIconPos;
            // A centred origin puts the icon's middle at TitleIconPos, inside the container drawn
            // at TitleIconContainerPos.
            titleIcon.Origin = titleIcon.UnscaledSize * 0.5f; 

            StaticSprite titleIconContainer = SpriteSheet.GetSprite("LaboratoryIconContainer");
            titleIconContainer.Position = TitleIconContainerPos;

            SpriteFont equipmentSliderFont = _components.Fonts[EFont.SFCartoonist40];

            TextBlock title = new TextBlock(Strings.ChallengeOfTheWeek, equipmentSliderFont, Color.Black, 335f, 1);
            // Places the title so its bottom ends 10 below UnderlineTopPos. For example, with a
            // 50-high title, the top is 104 - 40 = 64 and the bottom is 114.
            title.Position = UnderlineTopPos - new Vector2(0, title.Size.Y - 10);

            Controls.Add(titleIconContainer);
            Controls.Add(titleIcon);
            Controls.Add(title);
        }

        #region Update
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Adds controls that the weekly challenge handler queued, then empties the queue so
            // each one is added once.
            if (_controlsToAddAfterUpdate.Count > 0)
            {
                foreach (var control in _controlsToAddAfterUpdate)
                {
                    Controls.Add(control);
                }

                _controlsToAddAfterUpdate.Clear();
            }

            lock (_locker)
            {
                // The countdown only runs once a challenge has enabled the start button; before
                // that, _remainingTime shows status text that must not be overwritten.
                if (_btnStart != null && _btnStart.IsEnabled)
                {
                    _elapsedCotWTime += gameTime.ElapsedGameTime;
                    _remainingCotWTime -= gameTime.ElapsedGameTime;
                    // Clamped so a finished challenge reads zero days and 0:0:0 instead of
                    // negative parts.
                    _remainingCotWTime = _remainingCotWTime < TimeSpan.Zero ? TimeSpan.Zero : _remainingCotWTime;

                    // Checks the Seconds component of the accumulated time, which with per-frame
                    // additions first reaches 1 after a full second. For example, 60 frames of
                    // about 16.7 ms add up to roughly 1.002 s, so the text is rewritten and the
                    // counter restarts at zero.
                    if (_elapsedCotWTime.Seconds >= 1)
                    {
                        // The parts are not zero-padded: 2 days, 3 hours, 4 minutes and 5 seconds
                        // gives "2", then the localized Strings.Days word, then "3:4:5".
                        _remainingTime.SetNewTextAndWidth(string.Format("{0} {1} {2}:{3}:{4}", _remainingCotWTime.Days, Strings.Days, _remainingCotWTime.Hours, _remainingCotWTime.Minutes, _remainingCotWTime.Seconds), 310.0f);
                        _elapsedCotWTime = TimeSpan.Zero;
                        _remainingTime.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
                        _remainingTime.Position = RemainingTimePos;
                        _remainingTime.Origin = _remainingTime.UnscaledSize/2.0f;
                    }
                }
            }
        }

        public override void OnShown()
        {
            base.OnShown();

            // Trial users make no network requests, and the labels keep their loading text.
            if (_components.IsTrial)
            {
                return;
            }

            // Status text is replaced before any request so the countdown area shows that data is
            // being fetched.
            _remainingTime.SetNewTextAndWidth(Strings.GettingData, 310.0f);
            _remainingTime.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
            _remainingTime.Position = RemainingTimePos;
            _remainingTime.Origin = _remainingTime.UnscaledSize / 2.0f;

            // An already retrieved GUID starts the challenge request at once. A GUID still being
            // retrieved waits for the completion event, a network error shows the error straight
            // away, and any other status subscribes and starts the GUID request.
            if (GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved)
            {
                // Built only when absent, so its event handler is subscribed once however often
                // the screen is shown.
                if (_weeklyChallengeRetriever == null)
                {
                    _weeklyChallengeRetriever = new WeeklyChallengeRetriever(TitleSpecificSettingsReader.WeeklyChallengeServiceURI, _components.UserTemplate.UserId);
                    _weeklyChallengeRetriever.WeeklyChallengeRetrieved += _weeklyChallengeRetriever_WeeklyChallengeRetrieved;
                }

                GetChallengeOfTheWeek();
            }
            else if (GuidRetrievalStatus.Status == GuidStatus.RetrievingGuid)
            {
                GuidRetrievalStatus.GetGuidCompleted += GuidRetrievalStatus_GetGuidCompleted;
            }
            else if (GuidRetrievalStatus.Status == GuidStatus.NetworkError)
            {
                SetErrorMsg();

                ErrorMessages.ShowCCFServerConnectionErrorMsg(null);
            }
            else
            {
                // Subscribing before GetGuid means a completion raised during that call is still
                // observed.
                GuidRetrievalStatus.GetGuidCompleted += GuidRetrievalStatus_GetGuidCompleted;
                GuidRetrievalStatus.GetGuid();
            }

            // The position lookup runs alongside the GUID and challenge requests and does not
            // depend on them.
            var scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            scoresSnapshotRetriever.CotWScoresSnapshotRetrieved += scoresSnapshotRetriever_CotWScoresSnapshotRetrieved;

            // When a snapshot request is already in flight, no new one starts; the subscription
            // above receives that request's result.
            if (!scoresSnapshotRetriever.IsBusyWithCotW)
            {
                scoresSnapshotRetriever.GetCotWScoresSnapshot();
            }
        }

        void scoresSnapshotRetriever_CotWScoresSnapshotRetrieved(object sender, ScoresSnapshotEventArgs e)
        {
            var scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            // Unsubscribes first, so each OnShown subscription handles exactly one result.
            scoresSnapshotRetriever.CotWScoresSnapshotRetrieved -= scoresSnapshotRetriever_CotWScoresSnapshotRetrieved;

            // Canceled requests return without touching the label, and failed ones skip the update
            // below, so both leave the loading text in place.
            if (e.Canceled)
            {
                return;
            }

            if (e.Error == null)
            {
                int? totalScore = scoresSnapshotRetriever.GetCotWTotal();
                ChickenGuid userId = _components.UserTemplate.UserId;
                int? ourScore = scoresSnapshotRetriever.GetCotWPosition(userId);

                // The retriever turns the total entry count and the user's position, either of
                // which may be null, into display text.
                string positionText = scoresSnapshotRetriever.GetPositionString(totalScore, ourScore);

                // Uses a wider 480 area than the initial 400, then recentres on YourPositionPos by
                // half the new size.
                _cotwPosition.SetNewTextAndWidth(positionText, 480f);
                _cotwPosition.Position = YourPositionPos - _cotwPosition.Size / 2f;
            }
        }

        void GuidRetrievalStatus_GetGuidCompleted(object sender, EventArgs e)
        {
            // Acts once: it unsubscribes before acting, so a later GUID request does not call back
            // into this screen.
            GuidRetrievalStatus.GetGuidCompleted -= GuidRetrievalStatus_GetGuidCompleted;

            // Proceeds only when the GUID is now retrieved and no retriever exists yet. Any other
            // outcome shows the same error text and message as the network error branch of
            // OnShown.
            if (GuidRetrievalStatus.Status == GuidStatus.GuidRetrieved && _weeklyChallengeRetriever == null)
            {
                if (_weeklyChallengeRetriever == null)
                {
                    _weeklyChallengeRetriever = new WeeklyChallengeRetriever(TitleSpecificSettingsReader.WeeklyChallengeServiceURI, _components.UserTemplate.UserId);
                    _weeklyChallengeRetriever.WeeklyChallengeRetrieved += _weeklyChallengeRetriever_WeeklyChallengeRetrieved;
                }

                GetChallengeOfTheWeek();
            }
            else
            {
                SetErrorMsg();

                ErrorMessages.ShowCCFServerConnectionErrorMsg(null);
            }
        }

        void SetErrorMsg()
        {
            // Error text replaces the countdown area, using the same relayout steps as every other
            // change to _remainingTime.
            _remainingTime.SetNewTextAndWidth(Strings.ErrorGettingData, 310.0f);
            _remainingTime.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
            _remainingTime.Position = RemainingTimePos;
            _remainingTime.Origin = _remainingTime.UnscaledSize / 2.0f;
        }

        public override void OnRemoving()
        {
            base.OnRemoving();

            // Resets and disables the start button, so a reopened screen stays disabled until a
            // new challenge arrives.
            _btnStart.Init();
			_btnStart.Disable(true);
            
            // The leaderboards button is removed and the queue cleared. The next successful
            // retrieval then creates a fresh button, and nothing queued during this showing is
            // added later.
            if (_btnLeaderboards != null)
            {
                Controls.TryRemove(_btnLeaderboards);
                _btnLeaderboards = null;

                _controlsToAddAfterUpdate.Clear();
            }

            // Drops the snapshot and GUID subscriptions this showing may still hold. The challenge
            // request is cancelled instead, because its retriever and subscription are kept for
            // reuse.
            var scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            scoresSnapshotRetriever.CotWScoresSnapshotRetrieved -= scoresSnapshotRetriever_CotWScoresSnapshotRetrieved;

            GuidRetrievalStatus.GetGuidCompleted -= GuidRetrievalStatus_GetGuidCompleted;

            if (_weeklyChallengeRetriever != null)
            {
                _weeklyChallengeRetriever.CancelAsync();
            }
        }

        void GetChallengeOfTheWeek()
        {
            // Cancels any request still outstanding before starting a new one, since the same
            // retriever serves every showing.
            _weeklyChallengeRetriever.CancelAsync();
            _weeklyChallengeRetriever.GetWeeklyChallengeAsync();
        }

        void _weeklyChallengeRetriever_WeeklyChallengeRetrieved(object sender, WeeklyChallengeRetrievedEventArgs e)
        {
            // Disabled first, so every outcome other than a parsed challenge leaves the button
            // unusable and the countdown stopped.
            DisableStartButton();

            if (e.Canceled)
            {
                return;
            }

            if (e.Error != null)
            {
                try
                {
                    // Rethrowing routes the error through the two catch clauses. Retrieval and
                    // parse failures fall through to the error text below, while an exception of
                    // any other type leaves the handler here.
                    throw e.Error;
                }
                catch (WeeklyChallengeRetrievalException)
                {
                }
                catch (WeeklyChallengeParseException)
                {
                }

                SetErrorMsg();

                ErrorMessages.ShowCCFServerConnectionErrorMsg(null);
                return;
            }

            if (e.HasChallenge)
            {
                // Service data is copied into the game's own challenge type, which the start
                // action later hands to CotWFactory.
                WP7ServiceFramework.DataTypes.WeeklyChallenge cotwDataType = e.WeeklyChallenge;

                Chicken.COTW.IChallengeOfTheWeek cotw = new ChallengeOfTheWeek
                {
                    Title = cotwDataType.Title,
                    ChallengeId = cotwDataType.ChallengeId,
                    LaboratoryId = cotwDataType.LaboratoryId,
                    Seed = cotwDataType.Seed,
                    StartTime = cotwDataType.StartTime,
                    RemainingTime= cotwDataType.RemainingTime,
                    ChallengeDaysDuration = cotwDataType.ChallengeDaysDuration
                };

                // A challenge without config XML, or with XML that FromXml rejects with
                // InvalidOperationException, shows a message box and the no-challenge text; the
                // start button stays disabled.
                if (string.IsNullOrEmpty(cotwDataType.ConfigXml))
                {
                    ShowCotWError();
                    SetNoCotWAvailable();
                    return;
                }
                try
                {
                    cotw.ChallengeConfig = ChallengeOfTheWeekConfig.FromXml(cotwDataType.ConfigXml);
                }
                catch (InvalidOperationException)
                {
                    ShowCotWError();
                    SetNoCotWAvailable();
                    return;
                }

                // Held under the lock, so Update sees the new remaining time, the elapsed value
                // and the enabled button together.
                lock (_locker)
                {
                    _remainingCotWTime = cotw.RemainingTime;
                    // Starting at one second makes the very next Update write the countdown text
                    // instead of waiting a full second.
                    _elapsedCotWTime = TimeSpan.FromSeconds(1);

                    EnableStartButton(cotw);
                    // Only queues the button; Update adds it to Controls.
                    CreateLeaderboardsButton();
                }
            }
            else
            {
                // No challenge this week: the text says so and the button stays disabled.
                SetNoCotWAvailable();
                DisableStartButton();
            }
        }

        private void SetNoCotWAvailable()
        {
            _remainingTime.SetNewTextAndWidth(Strings.NoCotWAvailable, 310.0f);
            _remainingTime.ScaleToFit(TextScaling.DoNotGoBelowContainerWidth);
            _remainingTime.Position = RemainingTimePos;
            _remainingTime.Origin = _remainingTime.UnscaledSize / 2.0f;
        }

        void ShowCotWError()
        {
            // BeginInvoke queues the message box on the application's UI dispatcher, so it is
            // shown later from there rather than inside this handler.
            Deployment.Current.Dispatcher.BeginInvoke(() => MessageBoxScreen.Show(Strings.ChallengeOfTheWeek,
                                              Strings.CotWConfigError,
                                              "SadChicken",
                                              "BtnOkay",
                                              null,
                                              Strings.Ok.ToUpper()));

        }
        #endregion

        #region Buttons
        private void CreateLeaderboardsButton()
        {
            StaticSprite btnImg = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("2leaderboards1cup");
            // The image origin is its centre; TopLeft then places the whole button at
            // BtnLeaderboardsPos.
            btnImg.Origin = btnImg.UnscaledSize*0.5f;
			
            _btnLeaderboards =
                new Button(new ScalingGraphics(btnImg), null,
                           new TextBlock(Strings.SeeAll.ToUpperInvariant(), EFont.SFCartoonist18, Color.Black, 80, 1),
                           hoverMinusStep: 0.1f, hoverPlusStep: 0.2f)
                    {TopLeft = BtnLeaderboardsPos};

            // Clicking reuses the always-loaded leaderboards screen, selects the weekly challenge
            // board on it and adds that screen to the screen manager.
            _btnLeaderboards.Click += seeAll => 
            {
                var ldb = (LeaderboardsScreen)_components.AlwaysLoadedScreensGroup[EScreen.Leaderboards];
                ldb.SelectLeaderboard(ELeaderboardType.CotW);
                ScreenManager.AddScreen(ldb);
            };

            // Queued rather than added, so Controls only changes inside Update.
            _controlsToAddAfterUpdate.Add(_btnLeaderboards);
        }

        private void CreateStartButton()
        {
            // Created disabled; EnableStartButton is the only place here that enables it.
            _btnStart = new StartButton(StartButtonPos);
            _btnStart.Disable(true);
            Controls.Add(_btnStart);
        }

        void DisableStartButton()
        {
            _btnStart.Disable(false);
        }

        void EnableStartButton(Chicken.COTW.IChallengeOfTheWeek cotw)
        {
            // The action captures this challenge. Each press builds a new CotWFactory from it,
            // starts loading gameplay with the factory's seed, checks the competitive achievement
            // and records the challenge id for analytics.
            _btnStart.SetAction(() =>
                                    {
                                        CotWFactory cotwFactory = new CotWFactory(cotw);

                                        InGameLoadingScreen.StartLoading(() => InGameLoadingScreen.LoadGameplayScreenData(cotwFactory.Seed, cotwFactory, false),
                                                                         Color.White, "Loading", "GeneratingLevel", InGameLoadingScreen.MenuToGameplayDefaultLoadingTransition, null);

                                        AchievementsTracker.CheckCompetitiveChicken();

                                        _components.AnalyticsTracker.TrackPlayedCotW(cotw.ChallengeId);
                                    });

            // Enabled only after the action is set, so the button never becomes pressable before
            // this challenge's action is in place.
            _btnStart.Enable();
        }
        
        #endregion
    }
}
