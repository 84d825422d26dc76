using System;
using System.Windows;
using Chicken.Achievements;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Jalnonor.Games.Common.UserControls;
#if MICROSOFT_STORAGE
using Microsoft.Phone.BackgroundAudio;
#endif
using Microsoft.Xna.Framework.Input.Touch;
#if WINDOWS_PHONE7
using BeldaVia.PhoneAsync;
using BeldaVia.PhoneAsync.BillingSurrogate;
using BeldaVia.WeeklyChallengeService;
using Chicken.ScoresSnapshotService;
using BeldaVia.GlobalScoresClient;
#endif


namespace Chicken.Screens
{
    abstract class COTWOverlayScreen : GameplayOverlayScreen
    {
        #region construction and loading

        private readonly Vector2 CurrentScoreIconOffset = new Vector2(17f, 52f);
        private readonly Vector2 BestScoreIconOffset = new Vector2(18f, 130f);
        private readonly Vector2 BtnLeaderboardsOffset = new Vector2(267f, 65f);
        private readonly Vector2 CurrentScoreOffset = new Vector2(183f, 69f);
        private readonly Vector2 BestScoreOffset = new Vector2(183f, 153f);
        private readonly Vector2 LeaderboardTextOffset = new Vector2(5f, 5f);

        protected int? cotwCurrentPosition = null;
        protected int? cotwBestPosition = null;
        protected int? cotwTotalEntries = null;
        
        private Button _btnLeaderboards = null;
        protected TextBlock tbCurrentPosition;
        protected TextBlock tbBestPosition;

        protected virtual Vector2 LeaderboardsBoxPos { get { return Vector2.Zero; } }
        protected virtual string LeaderboardsText { get { return ""; } }

        public COTWOverlayScreen(ScreenGroupBase sgb)
            : base(sgb)
        {
        }

        protected override System.Collections.Generic.IEnumerable<IControl> OtherControls()
        {
            List<IControl> leaderboardControls = new List<IControl>();

            CreateContainerAndLeaderboardString(leaderboardControls);
            CreateLeaderboardIcons(leaderboardControls);
            CreateLeaderboardsButton(leaderboardControls);
            CreateScoreTextBlocks(leaderboardControls);

            return leaderboardControls;
        }

        private void CreateContainerAndLeaderboardString(List<IControl> controls)
        {
            StaticSprite leaderboardBackground = SpriteSheet.GetSprite("Leaderboards_rectangle");
            leaderboardBackground.Position = LeaderboardsBoxPos;

            TextBlock leaderboardString = new TextBlock(
                LeaderboardsText.ToUpperInvariant(),
                EFont.SFCartoonist18,
                Color.Black,
                350,
                null,
                false);
            leaderboardString.Alpha = 1;
            leaderboardString.Position = LeaderboardsBoxPos + LeaderboardTextOffset;

            controls.Add(leaderboardBackground);
            controls.Add(leaderboardString);
        }

        private void CreateLeaderboardIcons(List<IControl> controls)
        {
            SpriteFont font = _components.Fonts[EFont.CartonSix36];
            
            TextBlock currentScore = new TextBlock(Strings.cotw_current, font, Color.Black, 120, null, false);
            currentScore.Position = this.LeaderboardsBoxPos + CurrentScoreIconOffset;
            currentScore.ScaleToFit(1, false);

            TextBlock bestScore = new TextBlock(Strings.cotw_best, font, Color.Black, 120, null, false);
            bestScore.Position = this.LeaderboardsBoxPos + BestScoreIconOffset;
            bestScore.ScaleToFit(1, false);

            controls.Add(currentScore);
            controls.Add(bestScore);
        }

        private void CreateLeaderboardsButton(List<IControl> controls)
        {            
            StaticSprite leaderboardGraphic = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("2leaderboards1cup");
            leaderboardGraphic.Origin = leaderboardGraphic.UnscaledSize / 2;

            string leaderboardText = Strings.SeeAll.ToUpperInvariant();

            _btnLeaderboards = new Button(new ScalingGraphics(leaderboardGraphic, null, 0.1f), null,
                new TextBlock(leaderboardText,
                              EFont.SFCartoonist18,
                              Color.Black,
                              80,
                              1,
                              false),
                              default(Vector2), 0.1f, 0.2f);
            _btnLeaderboards.Click += _btnLeaderboards_Click;            
            _btnLeaderboards.Position = this.LeaderboardsBoxPos + BtnLeaderboardsOffset + leaderboardGraphic.Origin.Integerize();
            _btnLeaderboards.Camera = _camera;

            controls.Add(_btnLeaderboards);
        }

        private void CreateScoreTextBlocks(List<IControl> leaderboardControls)
        {
            SpriteFont font = _components.Fonts[EFont.CartonSix46];
            
            tbCurrentPosition = new TextBlock(Strings.LoadingLdbPosition, font, Color.Black, 480, null, false);
            tbCurrentPosition.Position = this.LeaderboardsBoxPos + CurrentScoreOffset;
            tbCurrentPosition.Origin = tbCurrentPosition.UnscaledSize / 2;

            tbBestPosition = new TextBlock(Strings.LoadingLdbPosition, font, Color.Black, 480, null, false);
            tbBestPosition.Position = this.LeaderboardsBoxPos + BestScoreOffset;
            tbBestPosition.Origin = tbBestPosition.UnscaledSize / 2;

            leaderboardControls.Add(tbCurrentPosition);
            leaderboardControls.Add(tbBestPosition);
        }

        #endregion

        #region Gameplay Overlay

        protected abstract void PopulateScorePositions();
        
        protected override void CreatePauseTitle()
        {
            _fontTitleSmall = _components.Fonts[EFont.SFCartoonist40];
            base.CreatePauseTitle();
        }

        protected override string GetLevelTitle()
        {
            CotW c = this._experiment as CotW;
            if(c != null)
            {
                return Strings.ChallengeOfTheWeek + " #" + c.Challenge.Title;

            }
            return Strings.ChallengeOfTheWeek;
        }

        public override void OnShown()
        {
            base.OnShown();
            PopulateScorePositions();
        }

        #endregion

        #region Leaderboard 

        private void _btnLeaderboards_Click(Button source)
        {            
            LeaderboardsScreen ls = _components.AlwaysLoadedScreensGroup[EScreen.Leaderboards] as LeaderboardsScreen;

            ls.SelectLeaderboard(ELeaderboardType.CotW, ELaboratoryName.Butchery);

            ScreenManager.AddScreen(ls);
        }

        protected void UpdateScorePositionTextBlock()
        {
            UpdateCurrentPositionTextBlock();
            UpdateBestPositionTextBlock();
        }

        protected virtual void UpdateCurrentPositionTextBlock()
        {
            string strPos = _components.ScoresSnapshotRetriever.GetPositionString(cotwTotalEntries, cotwCurrentPosition);

            this.tbCurrentPosition.SetNewTextAndWidth(strPos, 480);
            this.tbCurrentPosition.Origin = this.tbCurrentPosition.UnscaledSize / 2;
        }

        protected virtual void UpdateBestPositionTextBlock()
        {
            string strPos = _components.ScoresSnapshotRetriever.GetPositionString(cotwTotalEntries, cotwBestPosition);

            this.tbBestPosition.SetNewTextAndWidth(strPos, 480);
            this.tbBestPosition.Origin = this.tbBestPosition.UnscaledSize / 2;
        }

        protected override void QuitToMainMenu()
        {
            MessageBoxScreen.Show(Strings.ExitMessageTitle,
                                     IsPauseScreen
                                         ? Strings.ExitGameplayMessageDescription
                                         : Strings.ExitMessageDescription,
                                     "SadChicken",
                                     "BtnCancel",
                                     "BtnOkay", Strings.buttonNo.ToUpper(), Strings.buttonYes.ToUpper(), () =>
                                     {
                                         if (IsPauseScreen)
                                             _components.GameplayScreen.RunningToEnded();

                                         LoadMainMenu();
                                     });
        }

        protected override void ReinitializeGPS(Action<GameplayScreen> continuation)
        {
            continuation(GameComponents.Instance.GameplayScreen);
        }

        protected override void TryAnotherLevelFromEnded(Button source)
        {
            base.TryAnotherLevelFromEnded(source);

            CotW exp = this._components.GameplayScreen.Experiment as CotW;
            int challengeId = exp.Challenge.ChallengeId;
            _components.AnalyticsTracker.TrackPlayedCotW(challengeId);
        }

        protected override void TryAnotherLevelFromRunning(Button source)
        {
            base.TryAnotherLevelFromRunning(source);

            CotW exp = this._components.GameplayScreen.Experiment as CotW;
            int challengeId = exp.Challenge.ChallengeId;
            _components.AnalyticsTracker.TrackPlayedCotW(challengeId);
        }

        #endregion
    }
}
