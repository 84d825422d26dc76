/*
 * A corn-gathering survival experiment that leaves the test subject a single life.
 */
using Chicken.Effects;
using Chicken.HUD.TimeSlowingDialogs;
using Jalnonor.Games.Common.Rendering;
using Chicken.Screens.Gameplay;
using Chicken.HUD;
using Chicken.Environment.ChunkConfigs;

namespace Chicken.Experiments
{
    internal class ExtraCareful : SurviveAndGatherCorn
    {
        private GameComponents _components = GameComponents.Instance;
        
        public ExtraCareful(IChunkConfigProducer iccp) : base(iccp, 3) { }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // This is set after the base initialization, so it replaces whatever life count that
            // step leaves.
            _components.GameplayScreen.TestSubject.NumberOfLives = 1;
        }
    }
}
