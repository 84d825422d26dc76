/*
 * Experiment that counts booze pickups and organ-bucket splashes. Every change to the counter is
 * pushed to a CountProgressDrawer. Handlers attach to static events in RegisterHandlers and detach
 * in UnregisterHandlers. When the experiment finishes, reaching the bronze count validates the
 * hypothesis with a medal based on the run's score.
 */
using Chicken.Collectibles;
using Chicken.Effects.Butchery;
using Chicken.Environment.ChunkConfigs;
using Chicken.Environment.Creators;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Motions;
using Chicken.Obstacles.Butchery;
using Chicken.Player;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Experiments.Butchery
{
    class CanChickenFocus : Experiment
    {
        CountProgressDrawer _progressDrawer;

        /// <summary>
        /// The setter keeps the on-screen count in step with the value. It relies on the drawer
        /// created in the constructor.
        /// </summary>
        public override int ExperimentProgressCounter
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            // Swaps the results clip's count_item layer value for the focus sprite.
            renderer.ReplaceLayerValue(LayerType.Overafter, "count_item", "focus_item_m");
        }

        public CanChickenFocus(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _progressDrawer.CountItem = sheet.GetSprite("focus_item");
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            // Set through the property so the drawer also shows 0 after a restart.
            ExperimentProgressCounter = 0;
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            CollectibleFactory.Collected += CollectibleFactory_Collected;

            BucketOfOrgans.SplashedOrgansOnScreen += BucketOfOrgans_SplashedOrgansOnScreen;
        }

        private void BucketOfOrgans_SplashedOrgansOnScreen(BucketOfOrgans sender)
        {
            ExperimentProgressCounter++;
        }

        /// <summary>
        /// The events are static and hold a reference to this instance, so every += in
        /// RegisterHandlers needs a matching -= here.
        /// </summary>
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.Collected -= CollectibleFactory_Collected;

            BucketOfOrgans.SplashedOrgansOnScreen -= BucketOfOrgans_SplashedOrgansOnScreen;
        }

        void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            if (collectible.Name != ECollectible.Booze)
            {
                return;
            }
            ExperimentProgressCounter++;
        }

        /// <summary>
        /// The count only gates validation; the medal itself comes from the score. Example: with
        /// BronzeScore 5, a count of 4 validates nothing.
        /// </summary>
        public override void OnFinished()
        {
            base.OnFinished();
            var components = GameComponents.Instance;
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(components.GameplayScreen.ScoreKeeper.Score));
            }
        }
    }
}
