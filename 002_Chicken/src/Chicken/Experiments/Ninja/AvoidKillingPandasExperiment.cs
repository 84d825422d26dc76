/*
 * Runs the score-theft experiment starting from 250 score, with the Super Ninja Chicken effect
 * handed to the collectible effect manager both when the level's data is initialised and when the
 * experiment is reactivated.
 */
using Chicken.Effects.Ninja;
using Chicken.Environment.ChunkConfigs;
using Chicken.Screens.Gameplay;

namespace Chicken.Experiments.Ninja
{
    class AvoidKillingPandas : ScoreTheft
    {
        public AvoidKillingPandas(IChunkConfigProducer iccp) : base(250, iccp)
        {
        }

        #region Level Events
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            ApplySuperNinjaEffect();
        }

        private static void ApplySuperNinjaEffect()
        {
            var G = GameComponents.Instance.GameplayScreen;
            var effect = G.EffectsContainer[EEffect.SuperNinjaChicken] as SuperNinjaChickenEffect;
            G.CollectibleEffectManager.TryAddEffect(effect, true, true);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Reapplied here, because initialisation does not run again on reactivation.
            ApplySuperNinjaEffect();
        }

        #endregion
    }
}
