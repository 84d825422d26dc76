/*
 * Counts how often electricity is permanently disabled during the run. Initialization queues three
 * EMP effects on the delayed effect manager. A handler on the static
 * ElectricityPermanentlyDisabled event raises the counter, and the overridden setter passes each
 * value to the shared count drawer. Reaching the bronze count at the end validates the hypothesis,
 * and the results clip shows the EMP icon.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Motions;
using Chicken.Obstacles.Physics;
using Chicken.Screens;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Experiments.Physics
{
    class HatesElectronics : Experiment
    {
        private CountProgressDrawer _countDrawer;
        
        public HatesElectronics(IChunkConfigProducer iccp)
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
        
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = sheet.GetSprite("EMP");
            _countDrawer.CountItem.Scale = new Microsoft.Xna.Framework.Vector2(0.8f);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // The same EMP effect taken from the container is queued once per pass, three times in
            // all.
            for (int i = 0; i < 3; ++i)
            {
                gs.DelayedEffectManager.Add(gs.EffectsContainer[EEffect.EMP]);
            }
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // This is a static event, so without the removal in UnregisterHandlers later runs
            // would still raise this instance's counter.
            ElectricityState.ElectricityPermanentlyDisabled += ElectricityState_ElectricityPermanentlyDisabled;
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

            ElectricityState.ElectricityPermanentlyDisabled -= ElectricityState_ElectricityPermanentlyDisabled;
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.CountItem, "count_item", "EMPActions");
        }
        
        /// <summary>
        /// Each event counts as one point, whatever the sender or arguments.
        /// </summary>
        private void ElectricityState_ElectricityPermanentlyDisabled(object sender, ElectricityState.ElectricityDisabledEventArgs e)
        {
            ++ExperimentProgressCounter;
        }
    }
}
