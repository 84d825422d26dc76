/*
 * Builds the pause overlay for endless mode: a panel with the purpose-of-experiment text, a
 * centred survival-goal banner and an animated flag clip, followed by the inherited overlay
 * controls. The leaderboard standing is computed synchronously from the live score against the
 * current snapshot, then the base text blocks are refreshed. The leaderboard box is drawn doubled
 * and positioned higher than on the failed screen.
 */
using System.Collections.Generic;
using Chicken.Motions;
using Chicken.Screens.Base;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using PlayerIndex = Microsoft.Xna.Framework.PlayerIndex;
using Gamer = Microsoft.Xna.Framework.GamerServices.Gamer;

namespace Chicken.Screens
{
    class EndlessPausedScreen : EndlessOverlayScreen
    {

        private readonly Vector2 ContainerPos = new Vector2( 73, 175 );
        private readonly Vector2 PurposeOfExperimentOffset = new Vector2( 10, 10 );
        /// <summary>
        /// Because the banner's origin is its centre, this offset gives the centre point: (73 +
        /// 177, 175 + 146) = (250, 321).
        /// </summary>
        private readonly Vector2 SurviveOffset = new Vector2( 15 + 162, 12 + 134 );
        
        protected override bool IsPauseScreen { get { return true; } }

        protected override bool DoubleLeaderboardsBox { get { return true; } }

        public EndlessPausedScreen( ScreenGroupBase sgb ) : base( sgb ) {}

        protected override IEnumerable<IControl> OtherControls()
        {
            var resultControls = base.OtherControls();

            var controls = new List<IControl>();

            var panelSprite = SpriteSheet.GetSprite( "purpose_rectangle_hopeless" );
            panelSprite.Position = ContainerPos;

            var trebuchetMs18 = _components.Fonts[ EFont.SFCartoonist18 ];
            var trebuchetMs24 = _components.Fonts[ EFont.SFCartoonist24 ];

            // The purpose text wraps at a width of 400 in the smaller font.
            var purposeOfExperiment = new UserControls.TextBlock( Strings.PurposeOfExperiment,
                                                                  trebuchetMs18, Color.Black, 400 );
            purposeOfExperiment.Position = ContainerPos + PurposeOfExperimentOffset;

            var surviveAsLongAsPossible = new UserControls.TextBlock( Strings.SurviveAsLongAsPossible.ToUpperInvariant(),
                                                                  trebuchetMs24, Color.White, 335 );
            // The banner is scaled to fit its 335 width before its origin is taken, and the origin
            // uses the unscaled size.
            surviveAsLongAsPossible.ScaleToFit( 1 );
            surviveAsLongAsPossible.Origin = surviveAsLongAsPossible.UnscaledSize / 2;
            surviveAsLongAsPossible.Position = ContainerPos + SurviveOffset;

            // The survival goal animation is loaded through the current content manager and played
            // on the always-loaded sprite sheet, with "left_checkpoint_flag" as its frame name.
            // Its position is (83, 186).
            var survivalAnimation = _components.CurrentContentManager.Load<AnimationClip>( "Motions\\survival_goal" );
            var apexBonusMessage = new AnimatedClip();
            apexBonusMessage.LoadContent( _components.AlwaysLoadedScreensGroup.SpriteSheet, survivalAnimation,
                                          "left_checkpoint_flag" );
            apexBonusMessage.Position = new Vector2( 73 + 10, 165 + 11 + 10 );

            controls.Add( panelSprite );
            controls.Add( purposeOfExperiment );
            controls.Add( surviveAsLongAsPossible );
            controls.Add( apexBonusMessage );
            controls.AddRange( resultControls );

            return controls;
        }

        protected override Vector2 LeaderboardsBoxPos { get { return new Vector2( 72, 356 ); } }
        /// <summary>
        /// Wraps the standings label in parentheses, e.g. "(Current Standings)".
        /// </summary>
        protected override string LeaderboardsText { get { return "(" + Strings.CurrentStandings + ")"; } }

        /// <summary>
        /// Ranks the in-progress ScoreKeeper score against the existing snapshot without waiting
        /// for retrieval, using the overload that takes a score. It then refreshes through
        /// UpdateTextBlocks.
        /// </summary>
        protected override void PopulateScorePositions()
        {
            var score = _components.GameplayScreen.ScoreKeeper.Score;
            if ( Gamer.SignedInGamers[ PlayerIndex.One ] != null )
            {
                var gamerTag = Gamer.SignedInGamers[ PlayerIndex.One ].Gamertag;
            }
            var userId = _components.UserTemplate.UserId;

            var scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
            globalPosition = scoresSnapshotRetriever.GetGlobalPosition( userId, score );
            globalTotalEntries = scoresSnapshotRetriever.GetGlobalTotal();
            UpdateTextBlocks();
        }
    }
}
