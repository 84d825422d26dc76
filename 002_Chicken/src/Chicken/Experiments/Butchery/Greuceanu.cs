/*
 * Experiment that counts the spins reported by the static FrozenEffect.SpinDetected event. It
 * shows the count with a frozen-chicken sprite at 15% scale. The counter is zeroed on load and on
 * restart, and on finish the hypothesis is validated with a score-based medal once the count
 * reaches the bronze threshold.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Effects.Butchery;
using Chicken.Environment;
using Chicken.Experiments.Butchery;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Textures;
using Chicken.Obstacles.Butchery;
using Chicken.Player;
using Jalnonor.Games.Common.Rendering;
using Chicken.Motions;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Butchery
{
    public class Greuceanu : Experiment
    {
        CountProgressDrawer _progressDrawer;

        public override string AnimationClipPath
        {
            // Names the results clip used for this experiment.
            get { return "freezer_objective_count_results"; }
        }

        public Greuceanu(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override int ExperimentProgressCounter
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            // Set through the property so the drawer starts at 0 even before the first restart.
            ExperimentProgressCounter = 0;
            _progressDrawer.CountItem = sheet.GetSprite("FrozenChicken");
            _progressDrawer.CountItem.Scale = 0.15f * Vector2.One;
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            ExperimentProgressCounter = 0;
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            FrozenEffect.SpinDetected += FrozenEffect_SpinDetected;
        }

        private void FrozenEffect_SpinDetected()
        {
            ExperimentProgressCounter++;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            // Detaching is required because the static event would otherwise keep calling this
            // instance.
            FrozenEffect.SpinDetected -= FrozenEffect_SpinDetected;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            var components = GameComponents.Instance;
            // Medals follow the score, but only once the spin count reaches BronzeScore.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(components.GameplayScreen.ScoreKeeper.Score));
            }
        }


    }
}
