/*
 * Serves as the base for gameplay overlays that show a survival leaderboard box. The box is built
 * from a container sprite, with an optional half-transparent second copy, plus a caption, a global
 * icon, a "see all" button and a centred text block. That text block shows the global position and
 * starts with a loading string. After the base OnShown, the screen calls PopulateScorePositions,
 * which derived screens use to fill globalPosition and globalTotalEntries and then refresh the
 * text block. Starting another level records a survival play with the analytics tracker, and
 * ReinitializeGPS hands over the existing gameplay screen without rebuilding it.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;

namespace Chicken.Screens
{
    /// <summary>
    /// Base class for all overlay screens that have leaderboards
    /// </summary>
    internal abstract class EndlessOverlayScreen : GameplayOverlayScreen
    {
        private Button _btnInfoGlobal;
        private TextBlock _tbGlobalPosition;

        /// <summary>
        /// These are null while unknown. They are passed as they are to GetPositionString, which
        /// builds the displayed text.
        /// </summary>
        protected int? globalPosition;
        protected int? globalTotalEntries;

        private readonly Vector2 GlobalIconOffset = new Vector2(18f, 70f);
        private readonly Vector2 BtnLeaderboadGlobalOffset = new Vector2(267f, 77f);
        private readonly Vector2 GlobalScoreOffset = new Vector2(183f, 113f);
        private readonly Vector2 LeaderboardTextOffset = new Vector2(5f);

        /// <summary>
        /// Called from OnShown. Implementations set the position fields and refresh the position
        /// text.
        /// </summary>
        protected abstract void PopulateScorePositions();

        /// <summary>
        /// All parts of the box are offset from this position, so derived screens move the whole
        /// box by overriding it.
        /// </summary>
        protected virtual Vector2 LeaderboardsBoxPos
        {
            get
            {
                return Vector2.Zero;
            }
        }

        protected virtual string LeaderboardsText
        {
            get { return ""; }
        }

        /// <summary>
        /// When true, a second copy of the box sprite is added at alpha 0.5 before the caption.
        /// </summary>
        protected virtual bool DoubleLeaderboardsBox
        {
            get
            {
                return false;
            }
        }

        protected override Vector2 TitleIconOffset
        {
            get { return new Vector2(76, 49); }
        }

        public EndlessOverlayScreen(Screens.Base.ScreenGroupBase sgb):base(sgb) {}

        /// <summary>
        /// Controls are added in this order: box, icon, button and then the position text.
        /// </summary>
        protected override IEnumerable<IControl> OtherControls()
        {
            var controlList = new List<IControl>();

            CreateContainerAndLeaderboardString(controlList);
            CreateLeaderboardIcons(controlList);
            CreateLeaderboardsButtons(controlList);
            CreateScoreTextBlocks(controlList);

            return controlList;
        }

        private void CreateContainerAndLeaderboardString(List<IControl> leaderboardControls)
        {
            //------------ Regular Leadearboards
            var lightBlueContainer = SpriteSheet.GetSprite("Leaderboards_rectangle");
            lightBlueContainer.Position = LeaderboardsBoxPos;

            // The caption is uppercased and limited to a width of 350.
            var leaderboardString = new TextBlock(LeaderboardsText.ToUpperInvariant(), EFont.SFCartoonist18, Color.Black, 350);
            leaderboardString.Alpha = 1f;
            leaderboardString.Position = LeaderboardsBoxPos + LeaderboardTextOffset;


            leaderboardControls.Add(lightBlueContainer);

            //------------- Transparent Layer
            if(DoubleLeaderboardsBox)
            {
                var transparentLightBlueContainer = SpriteSheet.GetSprite("Leaderboards_rectangle");
                transparentLightBlueContainer.Position = LeaderboardsBoxPos;
                transparentLightBlueContainer.Alpha = 0.5f;

                leaderboardControls.Add(transparentLightBlueContainer);
            }
            leaderboardControls.Add(leaderboardString);
        }

        private void CreateScoreTextBlocks(List<IControl> leaderboardControls)
        {
            var font = _components.Fonts[EFont.CartonSix46];
            _tbGlobalPosition = new TextBlock(Strings.LoadingLdbPosition, font, Color.Black, Constants.ScreenWidth);
            _tbGlobalPosition.Position = LeaderboardsBoxPos + GlobalScoreOffset;
            // Centring the origin makes GlobalScoreOffset the middle of the text;
            // UpdateGlobalTextBlocks recomputes it because the text width changes.
            _tbGlobalPosition.Origin = _tbGlobalPosition.UnscaledSize / 2;

            leaderboardControls.Add(_tbGlobalPosition);
        }

        private void CreateLeaderboardsButtons(List<IControl> leaderboardControls)
        {
            var btnSprite = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("2leaderboards1cup");
            // The button sprite gets a centred origin. Adding the rounded origin to the position
            // below puts its top-left corner at the offset; a 100×60 sprite, for example, is
            // shifted by (50, 30).
            btnSprite.Origin = btnSprite.UnscaledSize / 2;
            
            string buttonText = Strings.SeeAll.ToUpperInvariant();
            // The button draws a clone of the sprite, with a "see all" label limited to a width of
            // 80.
            _btnInfoGlobal = new Button(new ScalingGraphics(btnSprite.Clone()),
                null,
                new TextBlock(buttonText, EFont.SFCartoonist18, Color.Black, 80, 1),
                Vector2.Zero);

            _btnInfoGlobal.Click += btnInfoGlobal_Click;

            _btnInfoGlobal.Position = LeaderboardsBoxPos + BtnLeaderboadGlobalOffset + btnSprite.Origin.Integerize();
            _btnInfoGlobal.Camera = _camera;

            leaderboardControls.Add(_btnInfoGlobal);

        }
        private void CreateLeaderboardIcons(List<IControl> leaderboardControls)
        {
            var iconGlobal = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("LeaderboardsGlobal");
            iconGlobal.Position = LeaderboardsBoxPos + GlobalIconOffset;
            iconGlobal.Color = Color.Black;

            leaderboardControls.Add(iconGlobal);
        }

        private void btnInfoGlobal_Click(Button source)
        {
            // The leaderboards screen comes from the always-loaded group and is set to the global
            // survival board for this experiment's laboratory before it is pushed.
            var screen = _components.AlwaysLoadedScreensGroup[Screens.Base.EScreen.Leaderboards] as LeaderboardsScreen;

            screen.SelectLeaderboard(ELeaderboardType.SurvivalGlobal, _experiment.Laboratory.Id);
            ScreenManager.AddScreen(screen);
        }

        public override void OnShown()
        {
            // The base OnShown runs first, and only then are the leaderboard positions requested.
            base.OnShown();   
            PopulateScorePositions();
        }

        protected void UpdateTextBlocks()
        {
            UpdateGlobalTextBlocks();
        }

        protected void UpdateGlobalTextBlocks()
        {
            // The position string is rebuilt from the current fields, and then the origin is
            // re-centred for the new text size.
            var str = _components.ScoresSnapshotRetriever.GetPositionString(globalTotalEntries, globalPosition);
            _tbGlobalPosition.SetNewTextAndWidth(str, Constants.ScreenWidth);
            _tbGlobalPosition.Origin = _tbGlobalPosition.UnscaledSize / 2;
        }

        protected override void TryAnotherLevelFromEnded(Button source)
        {
            // The base class handles the restart first. Analytics then records the experiment name
            // and the gameplay screen's seed.
            base.TryAnotherLevelFromEnded(source);
            _components.AnalyticsTracker.TrackPlayedSurvival(_experiment.Name, _components.GameplayScreen.TheSeed);
        }

        protected override void TryAnotherLevelFromRunning(Button source)
        {
            base.TryAnotherLevelFromRunning(source);
            _components.AnalyticsTracker.TrackPlayedSurvival(_experiment.Name, _components.GameplayScreen.TheSeed);
        }

        protected override void ReinitializeGPS(Action<GameplayScreen> continuation)
        {
            // The continuation is called at once with the existing gameplay screen, with no
            // reinitialisation.
            continuation(GameComponents.Instance.GameplayScreen);
        }
    }
}
