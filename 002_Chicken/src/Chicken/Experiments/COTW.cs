/*
 * Runs a weekly challenge as a variant of the Hopeless experiment: it shows the player's live
 * leaderboard position and submits the final score under the challenge's id. A
 * PositionProgressDrawer takes the place of the base progress drawer. Its TopX comes from the
 * number of cached challenge scores, or 500 when none are cached. Each score change from the
 * ScoreKeeper is ranked against those cached scores, and the result is passed to the drawer. TopX
 * is stored when the game is deactivated and read back when it is activated, after which the
 * position is ranked again from the current score.
 */
using System;
using System.Collections.Generic;
using Chicken.Analytics;
using Chicken.COTW;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Score;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Score.Helpers;
using Chicken.Storage;
using Chicken.Textures;
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
namespace Chicken.Experiments
{
    /// <summary>
    /// Experiments that stay on for a week only. Their scores are submitted to the leaderboards
    /// </summary>
    class CotW : Hopeless
    {
        public IChallengeOfTheWeek Challenge { get; set; }

        PositionProgressDrawer _positionDrawer;
        GameComponents _components = GameComponents.Instance;

        public CotW(IChallengeOfTheWeek cotw, IChunkConfigProducer iccp)
            : base(iccp)
        {
            this.Challenge = cotw;
            // The drawer is also kept in _positionDrawer so that its TopX, CupSprite and
            // UpdatePosition can be reached without a cast. The value 500 matches the TopX
            // fallback used in InitializeExperimentData and OnActivated.
            ProgressDrawer = _positionDrawer = new PositionProgressDrawer(500);

        }
        public override EScreen PauseID
        {
            get { return EScreen.CotWPaused; }
        }
        public override EScreen EndGameId
        {
            get { return EScreen.CotWFailed; }
        }
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            List<ScoreSnapshot> scores = _components.ScoresSnapshotRetriever.CotWScoresValues;
            // With no cached snapshot the fallback of 500 is used. Otherwise TopX equals the
            // number of cached scores, so 120 cached scores give a TopX of 120.
            _positionDrawer.TopX = (scores == null) ? 500 : scores.Count;
            // Ranks a score of 0 straight away, so the drawer has a position before the first
            // ScoreChanged event arrives.
            OnScoreChanged(0);
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _positionDrawer.CupSprite = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("2leaderboards1cup");
            ((RenderElement2D)_positionDrawer.CupSprite).Scale = new Microsoft.Xna.Framework.Vector2(.6f);
        }
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            // This subscription is paired with the removal in UnregisterHandlers. A second +=
            // without a -= would rank every score change twice.
            _components.GameplayScreen.ScoreKeeper.ScoreChanged += ScoreKeeper_ScoreChanged;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            _components.GameplayScreen.ScoreKeeper.ScoreChanged -= ScoreKeeper_ScoreChanged;
        }

        protected override void CheckLeaderboardsSubmissions(long score, int checkpoints, int completionTime)
        {
            CotwScoreSubmitterHelper submitterHelper = new CotwScoreSubmitterHelper();
            submitterHelper.SubmitCotWScore(Challenge.ChallengeId, score, checkpoints, completionTime);
        }
        void ScoreKeeper_ScoreChanged(object sender, ScoreKeeper.ScoreChangedEventArgs e)
        {
            OnScoreChanged(e.NewScore);
        }
        void OnScoreChanged(int newScore)
        {
            // Ranks the score against the cached CotW scores, passing an empty name and true. The
            // result is nullable, and a null is handed to the drawer unchanged.
            int? position = _components.ScoresSnapshotRetriever.GetScorePosition(_components.ScoresSnapshotRetriever.CotWScoresValues,
                                                                                    newScore, String.Empty, true);
            _positionDrawer.UpdatePosition(position);
        }
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // This key must match the one read in OnActivated.
            this.StoreGameplayData("CotWTopXScores", _positionDrawer.TopX);
        }
        public override void OnActivated()
        {
            base.OnActivated();
            // Falls back to 500 when nothing was stored. The position itself is never stored, so
            // it is recomputed on the next line from the live score.
            _positionDrawer.TopX = this.GetTombstonedOrDefault("CotWTopXScores", 500, true);
            OnScoreChanged(_components.GameplayScreen.ScoreKeeper.Score);
        }
        protected override void RefreshScores()
        {
            var retriever = _components.ScoresSnapshotRetriever;
            // Skips the request while a CotW fetch is still running, so repeated refreshes do not
            // start overlapping fetches.
            if (!retriever.IsBusyWithCotW)
                retriever.GetCotWScoresSnapshot();
        }
        public override void ValidateHypothesis(EMedalType medalType)
        {
            //We're not interested in validating any hypothesis for CotW
        }
        public override void TrackEndedExperiment()
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            // Reports one more than ChickenChunkID, so an id of 0 is sent as 1. Play time is cut
            // to whole seconds, so 59.9 s is sent as 59.
            _components.AnalyticsTracker.TrackFinishedCotW(this.Challenge.ChallengeId,
                                            gameplayScreen.ScoreKeeper.Score,
                                            gameplayScreen.EnvironmentLevel.ChickenChunkID + 1,
                                            (int)gameplayScreen.PlayTime.TotalSeconds,
                                            DeathStatsTracker.DeathCount);
        }
    }
}
