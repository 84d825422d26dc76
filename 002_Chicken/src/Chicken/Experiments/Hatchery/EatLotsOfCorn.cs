/*
 * An experiment scored on corn. Each time corn is collected, the progress counter is set to the
 * current score, and the counter setter also pushes the value to a count drawer shown with a corn
 * sprite. At the end a medal is validated once the score reaches the bronze target. The Collected
 * handler is attached in RegisterHandlers and removed in UnregisterHandlers, and the results clip
 * shows a corn kernel as its count item.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Hatchery
{
    internal class EatLotsOfCorn : Experiment
    {
        private CountProgressDrawer _countDrawer;

        public EatLotsOfCorn(IChunkConfigProducer iccp)
            : base(iccp)
        {
            // The drawer must exist before the first counter write, because the overridden setter
            // calls it.
            _countDrawer = new CountProgressDrawer();
            ProgressDrawer = _countDrawer;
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
                _countDrawer.UpdateCount(value);
            }
        }

        public override HudConfig HudConfig
        {
            get
            {
                // Every viewer set here is hidden, leaving the hint dialog with the
                // ExplainHudScore text; a new object is built on each read.
                return new HudConfig
                {
                    IgnoreChunkCountViewer = true,
                    IgnoreLivesViewer = true,
                    IgnoreMultiplierViewer = true,
                    IgnoreEffectsViewer = true,
                    IgnoreChunkProgressViewer = true,
                    TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(
                        new Vector2(150, 170), new Vector2(150, 50), new Vector2(125, 175), 
                        "ExplainHudScore", 350, EFont.SFCartoonist24, TextAlign.Left))
                };
            }
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            // The counter is cleared after the base restart so the drawer shows zero when the new
            // run starts.
            ExperimentProgressCounter = 0;
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("Corn");
            // The counter is zeroed here too so the drawer shows a count before any corn is
            // collected.
            ExperimentProgressCounter = 0;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            
            int score = GameComponents.Instance.GameplayScreen.ScoreKeeper.Score;
            // Below the bronze target no hypothesis is validated; with a bronze target of 500, a
            // score of 480 earns nothing.
            if (score >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(score));
            }
        }


        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            // Removing the handler keeps a finished experiment from updating its counter on later
            // collections.
            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        private void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            if (collectible.Name == ECollectible.Corn)
            {
                // The counter copies the total score at the moment corn is picked up, not the
                // number of kernels collected.
                ExperimentProgressCounter = GameComponents.Instance.GameplayScreen.ScoreKeeper.Score;
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Constant, "count_item", "corn_kernel");
        }
    }
}
