/*
 * Counts how many times the clone effect starts during a run that allows only one life.
 * Initialization sets the lives to 1, and a handler on the effect manager's StartEffect event
 * raises the counter for clone effects. The overridden setter mirrors every value into the shared
 * count drawer. The bronze threshold on that count decides validation at the end.
 */
using Chicken.Effects;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Motions;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Experiments.Physics
{
    class SacrificeClones : Experiment
    {
        private CountProgressDrawer _countDrawer;

        /// <summary>
        /// Captured once at construction. Both RegisterHandlers and UnregisterHandlers reach the
        /// effect manager through it.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;
        
        public SacrificeClones(IChunkConfigProducer iccp)
            :base(iccp)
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
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // This is set after the base call, so the run starts with exactly one life.
            _components.GameplayScreen.TestSubject.NumberOfLives = 1;
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = sheet.GetSprite("Clone");
            _countDrawer.CountItem.Scale = new Microsoft.Xna.Framework.Vector2(0.8f);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // StartEffect is an instance event on the current manager, so the removal in
            // UnregisterHandlers must hit the same manager.
            _components.GameplayScreen.CollectibleEffectManager.StartEffect += CollectibleEffectManager_StartEffect;
        }
        
        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();

            _components.GameplayScreen.CollectibleEffectManager.StartEffect -= CollectibleEffectManager_StartEffect;
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.CountItem, "count_item", "Clones");
        }
        
        private void CollectibleEffectManager_StartEffect(object sender, EffectArgs e)
        {
            // Every effect start raises the event, but only Clone starts count, one point per
            // start.
            if (e.Effect.Name == EEffect.Clone)
            {
                ++ExperimentProgressCounter;
            }
        }
    }
}
