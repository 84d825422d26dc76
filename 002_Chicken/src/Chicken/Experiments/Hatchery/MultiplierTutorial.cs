/*
 * A tutorial scored only by points. When the run finishes, the score is copied into the progress
 * counter, and a medal is validated once it reaches the bronze target. Its HUD hides the chunk
 * count viewer and adds an arrow hint with the ExplainHudMultiplier text, and the results clip
 * shows a glowing star as the count item.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Chicken.Motions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Hatchery
{
    internal class MultiplierTutorial : Experiment
    {
        public override HudConfig HudConfig
        {
            get
            {
                return new HudConfig
                {
                    IgnoreChunkCountViewer = true,
                    TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(
                        new Vector2(120, 120), new Vector2(0), new Vector2(130, 110), "ExplainHudMultiplier", 340, EFont.SFCartoonist24, TextAlign.Left))
                };
            }
        }

        public MultiplierTutorial(IChunkConfigProducer iccp) : base(iccp) { }

        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            // There is no progress drawer here, so the counter is filled only at the end, from the
            // final score.
            ExperimentProgressCounter = gameplayScreen.ScoreKeeper.Score;

            if (gameplayScreen.ScoreKeeper.Score >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Constant, "count_item", "star_w_glow");
        }
    }
}
