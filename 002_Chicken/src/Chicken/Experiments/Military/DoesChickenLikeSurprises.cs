/*
 * Counts mystery military collectibles picked up during the run and shows the count on the HUD
 * through one shared count drawer. The overridden counter setter forwards each value to the
 * drawer, and a handler on the static collect event raises the counter. When the run finishes, the
 * bronze threshold on that count decides whether the hypothesis is validated.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Screens.Gameplay;
using Chicken.Screens;

namespace Chicken.Experiments.Military
{
    class DoesChickenLikeSurprises : Experiment
    {
        private CountProgressDrawer _countDrawer;
        
        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                // ++ExperimentProgressCounter passes through this setter, so each pickup updates
                // the HUD count.
                _countDrawer.UpdateCount(value);
            }
        }

        private GameComponents _components = GameComponents.Instance;
        
        public DoesChickenLikeSurprises(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = sheet.GetSprite("MysteryMilitary");
            // This icon is drawn at a fifth of its size, unlike the 0.8 used by the other count
            // experiments.
            _countDrawer.CountItem.Scale = new Vector2(0.2f);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // The event is static. The matching removal in UnregisterHandlers stops counting once
            // the experiment is inactive.
            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        private void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            if (collectible.Name == ECollectible.MysteryMilitary)
            {
                ++ExperimentProgressCounter;
            }
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gs = _components.GameplayScreen;

            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                // The medal comes from the gameplay score, not from the pickup count that gates
                // it.
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }
    }
}
