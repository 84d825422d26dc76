/*
 * An experiment that counts the checkpoints reached. The counter starts from the chunk the chicken
 * begins in, rises by one at each checkpoint, and is mirrored by a count drawer with a checkpoint
 * flag sprite. Because each goal point is worth zero, checkpoints add nothing to the score. At the
 * end a medal is validated once the count reaches the bronze target, with its level taken from the
 * score.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Chicken.Textures;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Chicken.Screens.Gameplay;

namespace Chicken.Experiments.Hatchery
{
    internal class LongSurvival : Experiment
    {
        private CountProgressDrawer _progressDrawer;
        private GameComponents _components = GameComponents.Instance;

        public LongSurvival(IChunkConfigProducer iccp)
            : base(iccp) 
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        /// <summary>
        /// This is zero, so the score addition in OnCheckpoint leaves the score unchanged.
        /// </summary>
        public override int ValueOfOneGoalPoint { get { return 0; } }

        public override HudConfig HudConfig
        {
            get
            {
                // A new configuration is built on each read; the default viewers are kept, and a
                // hint with the ExplainHudCheckpointCount text is added.
                return new HudConfig
                {
                    TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(
                new Vector2(120, 675), new Vector2(0, 800), new Vector2(135, 635), "ExplainHudCheckpointCount", 250, EFont.SFCartoonist24, TextAlign.Left))
                };
            }
        }

        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _progressDrawer.CountItem = sheet.GetSprite("checkpoint_flags_countitem");
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // The starting chunk counts as reached, so chunk 0 gives a count of 1 and chunk 4
            // gives 5.
            ExperimentProgressCounter = _components.GameplayScreen.EnvironmentLevel.ChickenChunkID + 1;
        }

        public override void OnCheckpoint()
        {
            // The increment goes through the overridden setter, so the drawer shows each new
            // checkpoint.
            ExperimentProgressCounter += 1;
            _components.GameplayScreen.ScoreKeeper.Score += ValueOfOneGoalPoint;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gameplayScreen = _components.GameplayScreen;

            // The threshold is checked on the checkpoint count; with a bronze target of 10, a
            // count of 9 earns nothing.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Constant, "count_item", "checkpoint_flags");
        }
    }
}
