/*
 * Experiment that counts every collected item except corn and shows the count with a spiral sprite
 * sized to 60 units square. The counter is reset on restart and mirrored to the drawer on every
 * set. On finish, reaching the bronze count validates the hypothesis with a medal from the score.
 */
using Chicken.Collectibles;
using Chicken.Effects.Butchery;
using Chicken.Environment.ChunkConfigs;
using Chicken.Environment.Creators;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Player;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Butchery
{
    class GatherPowerUps : Experiment
    {
        CountProgressDrawer _countDrawer;

        public GatherPowerUps(IChunkConfigProducer iccp)
            : base(iccp)
        {
            // ProgressDrawer and _countDrawer refer to the same drawer, so the counter setter
            // updates what the base class draws.
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }

        public override int ExperimentProgressCounter
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            ExperimentProgressCounter = 0;
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = GetCountSprite(sheet);
        }

        private StaticSprite GetCountSprite(ISpriteSheet sheet)
        {
            var result = sheet.GetSprite("neutral_spiral_countitem");
            // The scale is computed per axis from the sprite's own size. Example: an UnscaledSize
            // of (120, 30) gives a scale of (0.5, 2), so the sprite draws 60 by 60.
            result.Scale = new Vector2(60) / result.UnscaledSize;
            result.Color = Color.White;
            return result;
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            var components = GameComponents.Instance;
            // Medals follow the score, but only once the count reaches BronzeScore.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(components.GameplayScreen.ScoreKeeper.Score));
            }
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        public override string AnimationClipPath
        {
            // Names the results clip used for this experiment.
            get { return "hatchery_collectible_count_results"; }
        }

        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
        }

        void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            // Any collectible type other than Corn adds one.
            if (collectible.Name != ECollectible.Corn)
            {
                ExperimentProgressCounter++;
            }
        }
    }
}
