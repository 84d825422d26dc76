/*
 * Builds the pause overlay for a COTW run: a container holding the purpose text, a centred
 * survival goal line and an animated checkpoint flag, followed by the controls from
 * COTWOverlayScreen. Leaderboard positions are read from ScoresSnapshotRetriever as soon as the
 * base class asks for them. Unlike the failed screen, it neither checks whether the data has
 * arrived nor subscribes to a retrieval event.
 */
using System.Collections.Generic;
using Chicken.Score;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WP7ServiceFramework.DataTypes;

namespace Chicken.Screens
{
    internal class COTWPauseScreen : COTWOverlayScreen
    {
        private readonly Vector2 ContainerPos = new Vector2(73, 175);
        private readonly Vector2 PurposeOfExperimentOffset = new Vector2(10);
        private readonly Vector2 SurviveOffset = new Vector2(177, 146);

        protected override bool IsPauseScreen
        {
            get { return true; }
        }

        protected override Vector2 LeaderboardsBoxPos
        {
            get { return new Vector2(72f, 356f); }
        }

        protected override string LeaderboardsText
        {
            // The text is wrapped in parentheses, for example "(" + CurrentStandings + ")".
            get { return "(" + Strings.CurrentStandings + ")"; }
        }

        public COTWPauseScreen(Screens.Base.ScreenGroupBase sgb)
            : base(sgb) {}


        protected override IEnumerable<IControl> OtherControls()
        {
            IEnumerable<IControl> standardControls = base.OtherControls();
            var cotwControls = new List<IControl>();

            StaticSprite container = SpriteSheet.GetSprite("purpose_rectangle_hopeless");
            container.Position = ContainerPos;

            SpriteFont fontWhiteSFCartoon18 = _components.Fonts[EFont.SFCartoonist18];
            SpriteFont fontWhiteSFCartoon24 = _components.Fonts[EFont.SFCartoonist24];

            var purposeOfExperiment = new TextBlock(Strings.PurposeOfExperiment, fontWhiteSFCartoon18, Color.Black, 400);
            purposeOfExperiment.Position = ContainerPos + PurposeOfExperimentOffset;

            var surviveText = new TextBlock(Strings.SurviveAsLongAsPossible.ToUpperInvariant(), fontWhiteSFCartoon24, Color.White, 400);
            // Subtracting half the text size centres the line on ContainerPos + SurviveOffset =
            // (250, 321). For text 200 by 30, it starts at (150, 306).
            surviveText.Position = ContainerPos + SurviveOffset - (surviveText.Size / 2f);

            // The goal animation is loaded through the current content manager. It is drawn with
            // the always-loaded sprite sheet, using the frames named for the left checkpoint flag.
            var clip = _components.CurrentContentManager.Load<AnimationClip>("Motions\\survival_goal");

            var flag = new Chicken.Motions.AnimatedClip();
            flag.LoadContent(_components.AlwaysLoadedScreensGroup.SpriteSheet, clip, "left_checkpoint_flag");
            // The flag is placed at an absolute position and is not offset from ContainerPos.
            flag.Position = new Vector2(83, 186);

            cotwControls.Add(container);
            cotwControls.Add(purposeOfExperiment);
            cotwControls.Add(surviveText);
            cotwControls.Add(flag);
            cotwControls.AddRange(standardControls);
            return cotwControls;
        }

        /// <summary>
        /// The current and best positions are both computed from the retriever's data as it stands
        /// now, then written to the text block.
        /// </summary>
        protected override void PopulateScorePositions()
        {
            long currentScore = _components.GameplayScreen.ScoreKeeper.Score;
            ChickenGuid targetId = _components.UserTemplate.UserId;

            ScoresSnapshotRetriever scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;

            cotwTotalEntries = scoresSnapshotRetriever.GetCotWTotal();
            cotwCurrentPosition = scoresSnapshotRetriever.GetCotWPosition(targetId, currentScore);
            cotwBestPosition = scoresSnapshotRetriever.GetCotWPosition(targetId);

            UpdateScorePositionTextBlock();
        }
    }
}
