/*
 * Applies a random collectible immediately: it picks one factory from the generator config of the
 * chunk the chicken is in and applies it to the player.
 */
using System;
using System.Linq;
using Chicken.Collectibles;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Military
{
    class MysteryMilitaryEffect : CollectibleEffect
    {
        #region Fields and properties

        public override EEffect Name
        {
            get { return EEffect.MysteryMilitary; }
        }

        public override TimeSpan Duration
        {
            get { return new TimeSpan(); }
        }

        public override bool IsInstant
        {
            get { return true; }
        }


        #endregion

        #region Methods

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            var gps = GameComponents.Instance.GameplayScreen;

            var configProducer = gps.Experiment.ChunkConfigProducer;
            var generatorConfig = configProducer.GetConfig(gps.EnvironmentLevel.ChickenChunkID);

            var factories = generatorConfig.CollectibleFactories;

            var rnd = new Random();
            // Next(Count) returns an index in 0..Count-1, so the list must hold at least one
            // factory.
            int index = rnd.Next(factories.Count);
            var factory = factories[index];
            // The factory receives the current play time and null for its second argument.
            factory.AffectPlayer(gps.PlayTime, null);
        }

        #endregion
    }
}
