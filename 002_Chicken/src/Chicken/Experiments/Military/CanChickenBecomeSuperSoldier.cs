/*
 * Extends SurviveAndGatherCorn, passing 3 to its constructor, and queues five Adrenaline effects
 * on the gameplay screen's DelayedEffectManager at setup and again at each checkpoint, each time
 * after the base logic has run.
 */
using Chicken.Effects;
using Chicken.Environment.ChunkConfigs;
using Chicken.Screens.Gameplay;

namespace Chicken.Experiments.Military
{
    class CanChickenBecomeSuperSoldier : SurviveAndGatherCorn
    {
        const int AdrenalineCount = 5;

        public CanChickenBecomeSuperSoldier(IChunkConfigProducer iccp)
            :base(iccp, 3)
        {
           
        }

        public override void InitializeExperimentData()
        {
 	        base.InitializeExperimentData();

            AddAdrenaline(AdrenalineCount);
        }

        void AddAdrenaline(int count)
        {
            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // Makes one Add call per count, so a count of zero queues nothing.
            for (int i = 0; i < count; i++)
                gs.DelayedEffectManager.Add(gs.EffectsContainer[EEffect.Adrenaline]);
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            AddAdrenaline(AdrenalineCount);
        }
    }
}
