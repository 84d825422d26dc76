/*
 * Counts bubbled corn picked up during the run and shows the count with a BubbledCorn icon. The
 * bubbled-corn effect is given to the collectible effect manager again at start, on activation, at
 * checkpoints and on restarts from a checkpoint, so the bubbles are back in play after each of
 * these. Starting also zeroes the counter and gives the subject three lives. Finishing with at
 * least the bronze count validates the hypothesis with a medal taken from the overall score.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Screens.Gameplay;
using Chicken.SpecialEffects;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Chicken.Experiments.ProgressDrawers;
using Microsoft.Xna.Framework.GamerServices;


namespace Chicken.Experiments.Aquarium
{
    class CornBubblesCollector : Experiment
    {
        #region Score things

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

        public CornBubblesCollector(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        /// <summary>
        /// Shared by all four lifecycle hooks, so every way back into play restores the bubble
        /// effect from the screen's effect container.
        /// </summary>
        void RefreshBubbles()
        {
            // Activate the corn bubbles
            var screen = GameComponents.Instance.GameplayScreen;
            screen.CollectibleEffectManager.TryAddEffect(screen.EffectsContainer[EEffect.BubbledCorn], true, true);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // Resetting through the property also clears the HUD count.
            ExperimentProgressCounter = 0;

            // Lives are set here directly because this class derives from Experiment, not
            // SurviveAndGatherCorn.
            GameComponents.Instance.GameplayScreen.TestSubject.NumberOfLives = 3;

            RefreshBubbles();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            // The icon is assigned before base.LoadContent runs and is drawn at 0.8 scale.
            _progressDrawer.CountItem = sheet.GetSprite("BubbledCorn");
            _progressDrawer.CountItem.Scale = new Vector2(0.8f); 

            base.LoadContent(sheet);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            // Only BubbledCornCorn pickups count; plain corn and every other collectible are
            // ignored.
            if (collectible.Name == ECollectible.BubbledCornCorn)
            {
                ExperimentProgressCounter += 1;
            }
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            RefreshBubbles();
        }

        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();

            RefreshBubbles();
        }
        #region Animations

        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            // The results clip's count_item layer shows the corn bubble image.
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.DynamicImage, "count_item", "corn_bubble");
        }
        #endregion

        public override void OnFinished()
        {
            base.OnFinished();

            GameComponents components = GameComponents.Instance;
            var screen = components.GameplayScreen;

            // The count gates the medal, while the tier comes from the score keeper, not from the
            // count.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(screen.ScoreKeeper.Score));
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Make sure corn bubbles are restarted
            RefreshBubbles();
        }
    }
}
