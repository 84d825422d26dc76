/*
 * Counts switches turned off for the first time during the run. A handler on the static
 * SwitchToggled event raises the counter, and the overridden setter copies each value to the
 * shared count drawer. Reaching the bronze count at the end validates the hypothesis.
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
    class UseSwitches : Experiment
    {
        private CountProgressDrawer _countDrawer;
        
        public UseSwitches(IChunkConfigProducer iccp)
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

            // No scale is set here, unlike the other count experiments, so the icon keeps the
            // sheet's default.
            _countDrawer.CountItem = sheet.GetSprite("SwitchActions");
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // This is a static event, and the removal in UnregisterHandlers keeps later toggles
            // from counting here.
            SwitchBasedInLevelObstacle.SwitchToggled += SwitchBasedInLevelObstacle_SwitchToggled;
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

            SwitchBasedInLevelObstacle.SwitchToggled -= SwitchBasedInLevelObstacle_SwitchToggled;
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.CountItem, "count_item", "SwitchActions");
        }

        private void SwitchBasedInLevelObstacle_SwitchToggled(object sender, SwitchToggledEventArgs e)
        {
            // Counts only toggles that leave the switch off while ToggleOffCount equals 1. Turning
            // a switch on, or any toggle with another count, adds nothing.
            if (e.ToggleOffCount == 1 && !e.On)
            {
                ++ExperimentProgressCounter;
            }
        }
    }
}
