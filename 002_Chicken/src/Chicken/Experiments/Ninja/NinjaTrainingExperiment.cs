/*
 * Adds ninja extras to the corn-gathering survival experiment: five starting lives, four Smoke
 * Cloud effects queued at the start and at each checkpoint, and a 1000-point bonus for each
 * Origami collected. The number of smoke clouds held at the last checkpoint is stored when the
 * experiment is deactivated and read back when it is reactivated.
 */
using Chicken.Collectibles;
using Chicken.Effects;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Ninja
{
    class NinjaTraining : SurviveAndGatherCorn
    {
        /// <summary>
        /// The number of SmokeCloud effects given at the start and at each checkpoint
        /// </summary>
        const int EffectsCount = 4;
        /// <summary>
        /// The number of lives the test subject starts with
        /// </summary>
        const int InitialLives = 5;
        /// <summary>
        /// When Origami is collected, this score is added
        /// </summary>
        const int OrigamiValue = 1000;

        private int _smokeBombsAtCheckpoint;
        private GameComponents _components = GameComponents.Instance;

        public NinjaTraining(IChunkConfigProducer iccp) : base(iccp,InitialLives)
        {
        }


        #region Level Events
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            GiveSmokeBombs();
            _smokeBombsAtCheckpoint = EffectsCount;
        }

        /// <summary>
        /// The four bombs are added on top of any still queued, and the resulting total is recorded
        /// as the checkpoint count.
        /// </summary>
        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            GiveSmokeBombs();
            var delayedEffects = GameComponents.Instance.GameplayScreen.DelayedEffectManager;
            _smokeBombsAtCheckpoint = delayedEffects.CountEffect(EEffect.SmokeCloud);
        }

        /// <summary>
        /// Clears all queued smoke clouds and gives exactly EffectsCount. The count recorded at the
        /// checkpoint is not used to refill them.
        /// </summary>
        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();
            var G = _components.GameplayScreen;
            G.DelayedEffectManager.SetToZero(EEffect.SmokeCloud);
            GiveSmokeBombs();
        }

        private void GiveSmokeBombs()
        {
            var G = _components.GameplayScreen;
            for (int i = 0; i < EffectsCount; i++)
            {
                G.DelayedEffectManager.Add(G.EffectsContainer[EEffect.SmokeCloud]);
            }
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        /// <summary>
        /// Only Origami pickups score here. Every other collectible is left to the base class.
        /// </summary>
        private void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            if (collectible.Name != ECollectible.Origami)
                return;

            _components.GameplayScreen.ScoreKeeper.GiveBonusScore(OrigamiValue, false);
        }

        /// <summary>
        /// Removes the static Collected subscription, so a finished experiment stops awarding
        /// bonuses and is no longer referenced by the event.
        /// </summary>
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }
        #endregion

        #region Serialization
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            this.StoreGameplayData("CountBombs", _smokeBombsAtCheckpoint);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Falls back to EffectsCount when nothing was stored under "CountBombs".
            _smokeBombsAtCheckpoint = this.GetTombstonedOrDefault("CountBombs", EffectsCount, true);
        }
        #endregion
    }
}
