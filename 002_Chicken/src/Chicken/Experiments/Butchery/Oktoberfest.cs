/*
 * Counts how many sausage collectibles the chicken picks up during the run and shows that count on
 * the HUD. The constructor makes one count drawer serve as the progress drawer. The overridden
 * counter setter pushes every new value into that drawer, and a handler on the static collect
 * event raises the counter. When the run finishes, reaching the bronze count validates the
 * hypothesis with a medal.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Motions;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Player;

namespace Chicken.Experiments.Butchery
{
    class Oktoberfest : Experiment
    {
        private CountProgressDrawer _countDrawer;
        
        public Oktoberfest(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }
        
        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                // Because of this override, ++ExperimentProgressCounter reads through the getter
                // and writes through here, so every increment reaches the drawer.
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            // The drawer is created in the constructor but only gets its icon here, so content
            // must be loaded before the HUD draws it.
            _countDrawer.CountItem = sheet.GetSprite("Sausage");
            _countDrawer.CountItem.Scale = new Vector2(0.8f);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            
            // Collected is static and holds a reference to this instance. UnregisterHandlers must
            // remove it, or sausages keep counting after the experiment ends.
            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // The sausage count decides whether the hypothesis is validated, but the medal itself
            // is picked from the gameplay score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.CountItem, "count_item", "SausageMotion");
        }

        /// <summary>
        /// Every collected item raises the event, and only sausages advance the counter.
        /// </summary>
        private void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            if (collectible.Name == ECollectible.Sausage)
            {
                ++ExperimentProgressCounter;
            }
        }
    }
}
