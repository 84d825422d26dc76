/*
 * Shows the results of a failed COTW run: a container sprite holding score, time and checkpoint
 * labels, two icons and three animated counters, placed ahead of the controls supplied by
 * COTWOverlayScreen. OnShown points the counters at the final score, the checkpoint count and the
 * completion seconds, and each one animates over 3 seconds. Leaderboard positions come from the
 * shared ScoresSnapshotRetriever. If its COTW values are already present they are used at once;
 * otherwise the screen subscribes to the retrieved event, and it unsubscribes both when the event
 * fires and when the screen is removed. The counters are created in OtherControls, so OnShown
 * depends on that having run first.
 */
using System.Collections.Generic;
using Chicken.Score;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using WP7ServiceFramework.DataTypes;

namespace Chicken.Screens
{
    internal class COTWFailedScreen : COTWOverlayScreen
    {
        /// <summary>
        /// The three counters are created in CreateCounters and given their targets in OnShown.
        /// </summary>
        private ResultsScoreCounter _scoreDisplay;
        private ResultsScoreCounter _checkDisplay;
        private ResultsScoreCounter _timeDisplay;

        /// <summary>
        /// Each offset below is added to ContainerPosition; new Vector2(15) sets both X and Y to
        /// 15, so the score label sits at (64, 170).
        /// </summary>
        private readonly Vector2 ScoreTextOffset = new Vector2(15);
        private readonly Vector2 TimeTextOffset = new Vector2(15, 128);
        private readonly Vector2 CheckpointsTextOffset = new Vector2(233, 128);
        private readonly Vector2 ContainerPosition = new Vector2(49, 155);
        private readonly Vector2 FlagOffset = new Vector2(246, 156);
        private readonly Vector2 ClockOffset = new Vector2(9, 152);
        private readonly Vector2 ScoreBottomRightOffest = new Vector2(325, 104);
        private readonly Vector2 CheckOffest = new Vector2(325, 185);
        private readonly Vector2 TimeOffest  = new Vector2(135, 185);
        
        protected override Vector2 BtnReplayPos
        {
            get { return ButtonLowerRightPos(_btnReplay); }
        }

        protected override bool IsPauseScreen
        {
            get { return false; }
        }

        protected override Color IconColor
        {
            get { return Color.White; }
        }

        /// <summary>
        /// The box sits lower here than on the pause screen, which uses (72, 356).
        /// </summary>
        protected override Vector2 LeaderboardsBoxPos
        {
            get { return new Vector2(68f, 421f); }
        }

        protected override string LeaderboardsText
        {
            get { return Strings.Leaderboards; }
        }

        public COTWFailedScreen(Screens.Base.ScreenGroupBase sgb)
            : base(sgb) {}


        /// <summary>
        /// The results container goes in first, then its labels, icons and counters, and the
        /// controls from the base class are appended last.
        /// </summary>
        protected override IEnumerable<IControl> OtherControls()
        {
            IEnumerable<IControl> standardControls = base.OtherControls();
            var cotwControls = new List<IControl>();

            // The container comes from the always-loaded group's sprite sheet, while the flag and
            // clock below come from this screen's SpriteSheet.
            StaticSprite container = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("HintsBackground");
            container.Position = ContainerPosition;

            cotwControls.Add(container);

            CreateTextBlocksAndSprites(cotwControls);
            CreateCounters(cotwControls);
            cotwControls.AddRange(standardControls);

            return cotwControls;
        }


        private void CreateTextBlocksAndSprites(List<IControl> extraControls)
        {
            var font = _components.Fonts[EFont.SFCartoonist24];

            // Score and time labels get a width of 480. The checkpoints label gets a narrower 150
            // and is the only one passed to ScaleToFit.
            var tbScoreText = new TextBlock(Strings.Score.ToUpperInvariant(), font, Color.Black, 480);
            tbScoreText.Position = ContainerPosition + ScoreTextOffset;
            var tbTimeText = new TextBlock(Strings.Time.ToUpperInvariant(), font, Color.Black, 480);
            tbTimeText.Position = ContainerPosition + TimeTextOffset;
            var tbCheckpoints = new TextBlock(Strings.Checkpoints.ToUpperInvariant(), font, Color.Black, 150);
            tbCheckpoints.ScaleToFit(1, false);
            tbCheckpoints.Position = ContainerPosition + CheckpointsTextOffset;

            StaticSprite flag = SpriteSheet.GetSprite("FlagEndlessScreen");
            flag.Position = ContainerPosition + FlagOffset;

            StaticSprite clock = SpriteSheet.GetSprite("ClockEndlessScreen");
            clock.Position = ContainerPosition + ClockOffset;

            extraControls.Add(tbScoreText);
            extraControls.Add(tbTimeText);
            extraControls.Add(tbCheckpoints);
            extraControls.Add(flag);
            extraControls.Add(clock);
        }

        private void CreateCounters(List<IControl> extraControls)
        {

            // The score counter uses the larger white font, and its offset is named for its
            // bottom-right corner. For example, it is placed at (49 + 325, 155 + 104) = (374,
            // 259).
            _scoreDisplay = new ResultsScoreCounter(_components.Fonts[EFont.CartonSix54], 0, 0.5f, Color.White);
            _scoreDisplay.Position = ContainerPosition + ScoreBottomRightOffest;

            extraControls.Add(_scoreDisplay);


            // The checkpoint and time counters use a centred origin, so their positions mark their
            // middles.
            _checkDisplay = new ResultsScoreCounter(_components.Fonts[EFont.CartonSix46], 0, 0.5f, Color.Black);
            _checkDisplay.Position = ContainerPosition + CheckOffest;
            _checkDisplay.UseCenterOrigin = true;

            extraControls.Add(_checkDisplay);


            _timeDisplay = new ResultsScoreCounter(_components.Fonts[EFont.CartonSix46], 0, 0.5f, Color.Black);
            _timeDisplay.Position = ContainerPosition + TimeOffest;
            _timeDisplay.UseCenterOrigin = true;
            // The time counter formats its seconds target as a time value and uses a slightly
            // larger base scale of 1.05 with a variation of 0.05.
            _timeDisplay.ConvertSecondsToTime = true;
            _timeDisplay.baseScale = 1.05f;
            _timeDisplay.scaleVariation = 0.05f;

            extraControls.Add(_timeDisplay);
        }

        public override void OnShown()
        {
            base.OnShown();
            _scoreDisplay.UpdateTarget(_components.GameplayScreen.Experiment.FinalScore);
            _scoreDisplay.UpdateDuration(3f);
            // One is subtracted from the current chunk ID, so a run that ends in chunk 5 shows 4
            // checkpoints.
            _checkDisplay.UpdateTarget(_components.GameplayScreen.EnvironmentLevel.CurrentChunkID - 1);
            _checkDisplay.UpdateDuration(3f);
            _timeDisplay.UpdateTarget(_components.GameplayScreen.Experiment.FinalCompletionSeconds);
            _timeDisplay.UpdateDuration(3f);
        }

        
        /// <summary>
        /// Removing the handler here covers the case where the snapshot never arrived; in C#,
        /// removing a handler that is not subscribed does nothing.
        /// </summary>
        public override void OnRemoving()
        {
            base.OnRemoving();
            ScoresSnapshotRetriever scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            scoresSnapshotRetriever.CotWScoresSnapshotRetrieved -= scoresSnapshotRetriever_CotWScoresSnapshotRetrieved;
        }

        /// <summary>
        /// Values already fetched are used straight away; otherwise the positions are filled in
        /// later by the event handler.
        /// </summary>
        protected override void PopulateScorePositions()
        {
            ScoresSnapshotRetriever scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            
            if(scoresSnapshotRetriever.CotWScoresValues != null)
            {
                OnCotWScoresSnapshotRetrieved(scoresSnapshotRetriever);
            }
            else
            {
                scoresSnapshotRetriever.CotWScoresSnapshotRetrieved += scoresSnapshotRetriever_CotWScoresSnapshotRetrieved;
            }

        }

        private void scoresSnapshotRetriever_CotWScoresSnapshotRetrieved(object sender, ScoresSnapshotEventArgs e)
        {
            ScoresSnapshotRetriever scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            // The handler unsubscribes before anything else, so it runs at most once per
            // subscription.
            scoresSnapshotRetriever.CotWScoresSnapshotRetrieved -= scoresSnapshotRetriever_CotWScoresSnapshotRetrieved;
            // A cancelled fetch leaves the positions as they are, and a failed one shows the
            // server connection error and also skips the update.
            if(e.Canceled)
                return;
            if(e.Error != null)
            {
                Utils.ErrorMessages.ShowCCFServerConnectionErrorMsg(null);
                return;
            }
            OnCotWScoresSnapshotRetrieved(scoresSnapshotRetriever);
        }

        private void OnCotWScoresSnapshotRetrieved(ScoresSnapshotRetriever scoresSnapshotRetriever)
        {
            // The current position uses ScoreKeeper.Score, while the counter shown in OnShown uses
            // Experiment.FinalScore.
            long currentScore = _components.GameplayScreen.ScoreKeeper.Score;
            ChickenGuid targetId = _components.UserTemplate.UserId;

            cotwTotalEntries = scoresSnapshotRetriever.GetCotWTotal();
            // The call with only the user ID gives the stored best position. Passing currentScore
            // as well gives the position that this run's score would take.
            cotwBestPosition = scoresSnapshotRetriever.GetCotWPosition(targetId);
            cotwCurrentPosition = scoresSnapshotRetriever.GetCotWPosition(targetId, currentScore);

            UpdateScorePositionTextBlock();
        }
    }
}
