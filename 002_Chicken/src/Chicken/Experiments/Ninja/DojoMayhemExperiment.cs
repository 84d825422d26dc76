/*
 * Runs an experiment that always ends in gold. At the start, at each checkpoint and after a
 * restart from a checkpoint, the chicken is given Super Ninja, Death Finger and Corn Magnet
 * through the collectible effect manager. On finish, the score is raised to at least the gold
 * threshold.
 */
using Chicken.Effects.Ninja;
using Chicken.Environment.ChunkConfigs;
using Chicken.Screens.Gameplay;
using Chicken.Storage;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Ninja
{
    class DojoMayhem : Experiment
    {
        public DojoMayhem(IChunkConfigProducer iccp) : base(iccp)
        {
        }

        #region Level Events
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            MakeChickenAwesome();
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            MakeChickenAwesome();
        }

        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();
            MakeChickenAwesome();
        }

        /// <summary>
        /// Called at each point where the effects may have been lost, so the chicken keeps all
        /// three.
        /// </summary>
        private static void MakeChickenAwesome()
        {
            var G = GameComponents.Instance.GameplayScreen;
           
            var deathFinger = G.EffectsContainer[EEffect.DeathFinger];
            var superNinja = G.EffectsContainer[EEffect.SuperNinjaChicken];
            var cornMagnet = G.EffectsContainer[EEffect.CornMagnet];

            var cem = G.CollectibleEffectManager;
            cem.TryAddEffect(superNinja, true, true);
            cem.TryAddEffect(deathFinger, true, true);
            cem.TryAddEffect(cornMagnet, true, true);
        }

        public override void OnFinished()
        {
            var G = GameComponents.Instance.GameplayScreen;
            // Lifts any lower score to the gold threshold. For example, 300 with a gold threshold
            // of 500 becomes 500, while a higher score is kept.
            if (G.ScoreKeeper.Score < Factory.Descriptions.GoldScore)
                G.ScoreKeeper.Score = Factory.Descriptions.GoldScore;

            // Assigned before base.OnFinished runs, so the progress counter already holds the
            // final score.
            ExperimentProgressCounter = G.ScoreKeeper.Score;

            base.OnFinished();
            ValidateHypothesis(EMedalType.Gold);
        }
        #endregion
    }
}
