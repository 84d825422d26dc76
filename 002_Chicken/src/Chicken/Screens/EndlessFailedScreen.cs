/*
 * Builds the overlay shown when an endless run ends: a background panel with labels, flag and
 * clock icons, three animated counters for final score, checkpoint chunk and completion time, then
 * the inherited overlay controls and a share button. OnShown restarts each counter toward values
 * read from the gameplay screen. The global leaderboard position is filled at once if the scores
 * retriever already holds a snapshot; otherwise the screen subscribes to its retrieval event. The
 * handler and OnRemoving both unsubscribe, so the event cannot reach a screen that has been
 * removed. The share button posts a message built from a localized template.
 */
using System;
using System.Collections.Generic;
using Chicken.Screens.Base;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using ShareLinkTask = Microsoft.Phone.Tasks.ShareLinkTask;
using ShareStatusTask = Microsoft.Phone.Tasks.ShareStatusTask;
using ShareTaskBase = Microsoft.Phone.Tasks.ShareTaskBase;
using Button = Chicken.UserControls.FancyButtons.Button;
using ScalingGraphics = Chicken.UserControls.FancyButtons.ScalingGraphics;

namespace Chicken.Screens
{
    class EndlessFailedScreen : EndlessOverlayScreen
    {
        /// <summary>
        /// Every offset below is added to ContainerPosition. Flag, clock, checkpoint and time
        /// offsets already carry the container's Y of 155, so FlagOffset (246, 156) puts the flag
        /// at (295, 311) on screen.
        /// </summary>
        private readonly Vector2 ScoreTextOffset = new Vector2( 15, 15 );
        private readonly Vector2 TimeTextOffset = new Vector2( 15, 128 );
        private readonly Vector2 CheckpointsTextOffset = new Vector2( 15 + 218, 128 );

        private readonly Vector2 ContainerPosition = new Vector2( 49, 155 );

        private readonly Vector2 FlagOffset = new Vector2( 15 + 231, 1 + 155 );
        private readonly Vector2 ClockOffset = new Vector2( 9, -3 + 155 );

        /// <summary>
        /// Score counter position is (49 + 325, 155 + 104) = (374, 259).
        /// </summary>
        private readonly Vector2 ScoreBottomRightOffest = new Vector2( 325, 104 );

        /// <summary>
        /// The check and time counters use a centre origin, so these give centre points: (374, 340)
        /// for the checkpoint count and (184, 340) for the time.
        /// </summary>
        private readonly Vector2 CheckOffest = new Vector2( -15 + 340, 30 + 155 );
        private readonly Vector2 TimeOffest = new Vector2( -15 + 150, 30 + 155 );

        private readonly String WinPhoneStoreLink = "http://bit.ly/ccf_wp";

        #region Controls

        private UserControls.ResultsScoreCounter _scoreDisplay;
        private UserControls.ResultsScoreCounter _checkDisplay;
        private UserControls.ResultsScoreCounter _timeDisplay;

        private Button _shareButton;

        #endregion

        /// <summary>
        /// The exit button uses the base lower-left slot moved 10 pixels left. The replay button
        /// sits in the lower-right slot.
        /// </summary>
        protected override Vector2 BtnExitPos { get { return ButtonLowerLeftPos( _btnExit ) - new Vector2( 10, 0 ); } }
        protected override Vector2 BtnReplayPos { get { return ButtonLowerRightPos( _btnReplay ); } }
        /// <summary>
        /// Reads _shareButton, so it may only be evaluated once that button has been constructed in
        /// OtherControls.
        /// </summary>
        private Vector2 ShareButtonPos { get { return ButtonLowerCenterPos( _shareButton ); } }

        public EndlessFailedScreen( ScreenGroupBase sgb ) : base( sgb ) { }
        protected override bool IsPauseScreen { get { return false; } }
        protected override Color IconColor { get { return Color.White; } }

        protected override IEnumerable<IControl> OtherControls()
        {
            // Base controls are fetched first but appended after the panel contents, so the panel
            // and its labels come earlier in the list.
            var resultControls = base.OtherControls();

            var controls = new List<IControl>();

            // The panel background goes in before the labels, icons and counters that are
            // positioned on top of it.
            var backgroundSprite = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite( "HintsBackground" );
            backgroundSprite.Position = ContainerPosition;
            controls.Add( backgroundSprite );

            CreateTextBlocksAndSprites( controls );
            CreateCounters( controls );

            controls.AddRange( resultControls );

            // TopLeft is assigned only after construction because ShareButtonPos measures this
            // button.
            _shareButton = new Button(
                new ScalingGraphics( SpriteSheet.GetSprite( "ShareButton" ) )
            );
            _shareButton.Camera = _camera;
            _shareButton.TopLeft = ShareButtonPos;
            _shareButton.Click += _shareButton_Click;
            controls.Add( _shareButton );

            return controls;
        }

        private void _shareButton_Click( Button source )
        {
            // Shares a link with a title, the templated message and the store URI. The Uri
            // constructor throws if the string is not absolute.
            var shareStatusTask = new ShareLinkTask()
                                                    {
                                                        Title = "Chickens Can't Fly",
                                                        Message = GetSocialMessage(),
                                                        LinkUri = new Uri(WinPhoneStoreLink, UriKind.Absolute)
                                                    };
            shareStatusTask.Show();
        }

        /// <summary>
        /// Fills a localized template: "%%" becomes the current chunk id and "&amp;&amp;" the final
        /// score. For example, "made it to %% with &amp;&amp;" with chunk 7 and score 1200 gives
        /// "made it to 7 with 1200". The inserted digits contain no "&amp;", so the second replace
        /// only touches the template's own marker.
        /// </summary>
        private string GetSocialMessage()
        {
            int score = GameComponents.Instance.GameplayScreen.Experiment.FinalScore;
            int chunk = _components.GameplayScreen.EnvironmentLevel.CurrentChunkID;
            
            var socialMessage = Strings.SocialMessage;

            socialMessage = socialMessage.Replace("%%", chunk.ToString());
            socialMessage = socialMessage.Replace("&&", score.ToString());

            return socialMessage;
        }

        private void CreateTextBlocksAndSprites( List<IControl> extraControls )
        {
            // All three labels use the same font in black, and their text is upper-cased with
            // invariant culture.
            var font = _components.Fonts[ EFont.SFCartoonist24 ];

            var scoreTxt = new UserControls.TextBlock( Strings.Score.ToUpperInvariant(), font, Color.Black );
            scoreTxt.Position = ContainerPosition + ScoreTextOffset;

            var timeTxt = new UserControls.TextBlock( Strings.Time.ToUpperInvariant(), font, Color.Black );
            timeTxt.Position = ContainerPosition + TimeTextOffset;

            // Only the checkpoints label takes a width argument (150) and a ScaleToFit call.
            var checkpointsText = new UserControls.TextBlock( Strings.Checkpoints.ToUpperInvariant(), font, Color.Black, 150 );
            checkpointsText.ScaleToFit( 1 );
            checkpointsText.Position = ContainerPosition + CheckpointsTextOffset;

            var flag = SpriteSheet.GetSprite( "FlagEndlessScreen" );
            flag.Position = ContainerPosition + FlagOffset;

            var clock = SpriteSheet.GetSprite( "ClockEndlessScreen" );
            clock.Position = ContainerPosition + ClockOffset;

            extraControls.Add( scoreTxt );
            extraControls.Add( timeTxt );
            extraControls.Add( checkpointsText );

            extraControls.Add( flag );
            extraControls.Add( clock );
        }

        private void CreateCounters( List<IControl> extraControls )
        {
            // The score counter uses a larger font in white. The other two counters are black and
            // centred on their positions.
            _scoreDisplay = new Chicken.UserControls.ResultsScoreCounter( _components.Fonts[ EFont.CartonSix54 ], 0, 0.5f, Color.White );
            _scoreDisplay.Position = ContainerPosition + ScoreBottomRightOffest;
            extraControls.Add( _scoreDisplay );

            _checkDisplay = new Chicken.UserControls.ResultsScoreCounter( _components.Fonts[ EFont.CartonSix46 ], 0, 0.5f, Color.Black );
            _checkDisplay.Position = ContainerPosition + CheckOffest;
            _checkDisplay.UseCenterOrigin = true;
            extraControls.Add( _checkDisplay );

            _timeDisplay = new Chicken.UserControls.ResultsScoreCounter( _components.Fonts[ EFont.CartonSix46 ], 0, 0.5f, Color.Black );
            _timeDisplay.Position = ContainerPosition + TimeOffest;
            _timeDisplay.UseCenterOrigin = true;
            // The time counter shows its seconds target as a time and has its own base scale of
            // 1.05 and scale variation of 0.05.
            _timeDisplay.ConvertSecondsToTime = true;
            _timeDisplay.baseScale = 1.05f;
            _timeDisplay.scaleVariation = 0.05f;
            extraControls.Add( _timeDisplay );
        }

        /// <summary>
        /// Each counter is reset before it gets its new target and a 3-second duration, so the
        /// three counts run in parallel each time the screen appears. The checkpoint count reads
        /// ChickenChunkID, while the share message uses CurrentChunkID.
        /// </summary>
        public override void OnShown()
        {
            base.OnShown();

            _scoreDisplay.Reset();
            _scoreDisplay.UpdateTarget( _components.GameplayScreen.Experiment.FinalScore );
            _scoreDisplay.UpdateDuration( 3f );

            _checkDisplay.Reset();
            _checkDisplay.UpdateTarget( _components.GameplayScreen.EnvironmentLevel.ChickenChunkID );
            _checkDisplay.UpdateDuration( 3f );

            _timeDisplay.Reset();
            _timeDisplay.UpdateTarget( _components.GameplayScreen.Experiment.FinalCompletionSeconds );
            _timeDisplay.UpdateDuration( 3f );
        }

        /// <summary>
        /// Removes the pending subscription in case the snapshot never arrived. Removing a handler
        /// that is not attached has no effect on a C# event.
        /// </summary>
        public override void OnRemoving()
        {
            base.OnRemoving();
            var retriever = _components.ScoresSnapshotRetriever;
            retriever.GlobalScoresSnapshotRetrieved -= ScoresSnapshotRetriever_GlobalScoresSnapshotRetrieved;
        }

        /// <summary>
        /// A non-null GlobalScoresValues means the snapshot is already loaded and positions can be
        /// computed now. Otherwise the screen waits for the retrieval event.
        /// </summary>
        protected override void PopulateScorePositions()
        {
            var retriever = _components.ScoresSnapshotRetriever;
            if ( retriever.GlobalScoresValues != null )
            {
                OnGlobalScoresSnapshotRetrieved( retriever );
            }
            else
            {
                retriever.GlobalScoresSnapshotRetrieved += ScoresSnapshotRetriever_GlobalScoresSnapshotRetrieved;
            }
        }

        /// <summary>
        /// Detaches itself first, so each subscription is handled at most once whatever the
        /// outcome.
        /// </summary>
        private void ScoresSnapshotRetriever_GlobalScoresSnapshotRetrieved( object sender, Chicken.Score.ScoresSnapshotEventArgs e )
        {
            var retriever = _components.ScoresSnapshotRetriever;
            retriever.GlobalScoresSnapshotRetrieved -= ScoresSnapshotRetriever_GlobalScoresSnapshotRetrieved;

            // A cancelled retrieval leaves the position fields untouched and shows nothing.
            if ( e.Canceled )
            {
                return;
            }

            // On error, the server connection message is shown and the leaderboard text is left
            // unchanged.
            if ( e.Error != null )
            {
                Utils.ErrorMessages.ShowCCFServerConnectionErrorMsg( null );
                return;
            }

            OnGlobalScoresSnapshotRetrieved( retriever );
        }

        /// <summary>
        /// Sets the inherited total and position fields from the snapshot for the current user id,
        /// then refreshes the global text blocks.
        /// </summary>
        private void OnGlobalScoresSnapshotRetrieved( Chicken.Score.ScoresSnapshotRetriever scoresSnapshotRetriever )
        {
            var userId = _components.UserTemplate.UserId;
            globalTotalEntries = scoresSnapshotRetriever.GetGlobalTotal();
            globalPosition = scoresSnapshotRetriever.GetGlobalPosition( userId );

            UpdateGlobalTextBlocks();
        }

        protected override Vector2 LeaderboardsBoxPos { get { return new Vector2( 68, 421 ); } }
        protected override string LeaderboardsText { get { return Strings.Leaderboards; } }
    }
}
