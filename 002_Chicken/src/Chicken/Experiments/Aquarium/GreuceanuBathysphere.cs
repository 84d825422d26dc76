/*
 * Counts spins reported by BunkerEffect.SpinDetected and shows them with a Bathysphere icon at 0.3
 * scale. The counter is zeroed when content loads and when the experiment restarts. Finishing with
 * at least the bronze count validates the hypothesis with a medal chosen from the gameplay score,
 * not from the spin count. The results use the "baty_objective_count_results" clip in place of the
 * base clip path.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Chicken.Effects.Military;
using Chicken.Textures;
using Chicken.Screens.Gameplay;
using Chicken.SpecialEffects;
using Chicken.Experiments.ProgressDrawers;


namespace Chicken.Experiments.Aquarium
{
    class GreuceanuBathysphere : Experiment
    {
        #region Score stuff

        CountProgressDrawer _progressDrawer;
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
        #endregion

        public override string AnimationClipPath
        {
            get
            {
                return "baty_objective_count_results";
            }
        }

        public GreuceanuBathysphere(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            // The drawer already exists from the constructor, so zeroing through the property also
            // pushes 0 to the HUD.
            ExperimentProgressCounter = 0;
            _progressDrawer.CountItem = sheet.GetSprite("Bathysphere");
            _progressDrawer.CountItem.Scale = 0.3f * Vector2.One;
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            // Zeroed after the base restart, so a new attempt starts counting spins from zero.
            ExperimentProgressCounter = 0;
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            // Static event; each raise adds exactly one, and the removal in UnregisterHandlers
            // ends counting.
            BunkerEffect.SpinDetected += BunkerEffect_SpinDetected;
        }

        void BunkerEffect_SpinDetected()
        {
            ExperimentProgressCounter += 1;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            BunkerEffect.SpinDetected -= BunkerEffect_SpinDetected;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameComponents components = GameComponents.Instance;
            var screen = components.GameplayScreen;

            // The tier comes from ScoreKeeper.Score; the spin count only decides whether any medal
            // is granted.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(screen.ScoreKeeper.Score));
            }
        }
    }
}
