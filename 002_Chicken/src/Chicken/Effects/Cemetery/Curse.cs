/*
 * Instantly applies a random harmful collectible to the player. It reads the generator config for
 * the chunk the chicken is in and keeps the collectible factories whose settings have an evilness
 * above zero. It then picks one of them at random and calls its AffectPlayer with the current play
 * time.
 */
using System;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Screens.Gameplay;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Sounds;

namespace Chicken.Effects.Cemetery
{
    class Curse : CollectibleEffect
    {
        public override EEffect Name
        {
            get
            {
                return EEffect.Curse;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return new TimeSpan();
            }
        }

        public override bool IsInstant
        {
            get
            {
                return true;
            }
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();

            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            IChunkConfigProducer cp = gameplayScreen.Experiment.ChunkConfigProducer;
            GeneratorConfig config = cp.GetConfig(gameplayScreen.EnvironmentLevel.ChickenChunkID);

            var collectibles = config.CollectibleFactories
                                     .Where(coll => config.CollectibleSettings[coll.Name].Evilness > 0)
                                     .ToList();

            // A new Random for each application; Next(Count) picks a uniform index, for example 0,
            // 1 or 2 when three evil factories exist.
            Random r = new Random();
            CollectibleFactory factory = collectibles[r.Next(collectibles.Count)];
            factory.AffectPlayer(gameplayScreen.PlayTime, null);
        }
    }
}
