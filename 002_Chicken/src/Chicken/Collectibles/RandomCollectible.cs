/*
 * A collectible that acts as a randomly chosen other collectible when picked up. Placing it seeds
 * a private Random from the level generator's Random, so the later choice is derived from the
 * generator's sequence. On pickup it picks a factory by the configured probabilities for the
 * chicken's current chunk, skipping itself and any factory marked not to be generated randomly. It
 * then raises RandomCollected with the chosen name and lets the chosen factory affect the player.
 */
using System;
using Chicken.Effects;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using System.Linq;
using Chicken.Player;

namespace Chicken.Collectibles
{
    public class RandomCollectible : CollectibleFactory
    {
        public static event RandomCollectedDelegate RandomCollected;
        public delegate void RandomCollectedDelegate(ECollectible name);
        public override EEffect[] Effects
        {
            get { return NoEffects; }
        }

        public override ECollectible Name
        {
            get
            {
                return ECollectible.RandomCollectible;
            }
        }

        private Random _rand;
        public override InLevelCollectible AddInLevel(Vector2 pos, Environment.BlockModule bm)
        {
            // AffectPlayer reads _rand, so AddInLevel must run first. Since _rand is a single
            // field, each placement reseeds it, and pickups use the seed from the latest
            // placement.
            InitRand(); // InLevelAdd goes hand in hand with random generation, hence ok
            return base.AddInLevel(pos, bm);
        }

        protected void InitRand()
        {
            int seed = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator.Random.Next();
            _rand = new Random(seed);
        }

        public override void AffectPlayer(TimeSpan time, InLevelCollectible ilc)
        {
            base.AffectPlayer(time, ilc);

            // The predicate drops RandomCollectible itself, so a pickup never resolves to another
            // random collectible.
            CollectibleFactory collectibleFactory = ChooseRandomFactory(_rand, (c, s) => c.Name == ECollectible.RandomCollectible);

            // The event is raised only when there are subscribers.
            if (RandomCollected != null)
            {
                RandomCollected(collectibleFactory.Name);
            }

            collectibleFactory.AffectPlayer(time, ilc);
        }

        public static CollectibleFactory ChooseRandomFactory(Random rand, Func<CollectibleFactory, CollectibleSettings, bool> remove)
        {
            var gs = GameComponents.Instance.GameplayScreen;
            var config = gs.Experiment.ChunkConfigProducer.GetConfig(gs.EnvironmentLevel.ChickenChunkID);

            var collectibleFactories = config.CollectibleFactories.ToList();
            // Factories are dropped if the caller's predicate says so or if their settings forbid
            // random generation.
            collectibleFactories.RemoveWhere(c =>
            {
                CollectibleSettings settings = config.CollectibleSettings[c.Name];
                return remove(c, settings) || settings.DoNotRandomlyGenerate;
            });

            var collSettings = config.CollectibleSettings;
            Func<CollectibleFactory, float> selectProbability = f =>
            {
                var settings = collSettings[f.Name];
                return settings.Probability;
            };
            // The chooser reads each factory's Probability from the chunk settings to weight the
            // pick.
            var chooser = new ItemChooser<CollectibleFactory>(selectProbability, null, null, collectibleFactories.Count);
            chooser.Items = collectibleFactories;
            CollectibleFactory collectibleFactory = chooser.RandomItem(rand);
            return collectibleFactory;
        }

        public override bool IsEvil
        {
            get { return false; }
        }

    }
}
