/*
 * Turns the shuffled allocator positions into up to three wormhole entrances, with every leftover
 * position used as an exit. Each wormhole shares the exit list, the current chunk's collectible
 * factories and one Random seeded from the level generator. Update and drawing are passed on to
 * each wormhole.
 */
using System;
using System.Collections.Generic;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Chicken.Textures;

namespace Chicken.Obstacles.Physics
{
    internal class Wormholes : InLevelObstacle
    {
        private readonly List<OneWormhole> _wormholes = new List<OneWormhole>();

        public override void Init()
        {
            Random levelRandom = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator.Random;
            // Seeding from the level generator makes the shuffle and teleports repeat for the same
            // level seed.
            Random wormholeTeleportRandom = new Random(levelRandom.Next());

            // The shuffle decides which positions become entrances and which become exits.
            AllocatorResult.InPlaceShuffle(wormholeTeleportRandom);

            // At least one position is always left as an exit. For example, 5 results give 3
            // wormholes and 2 exits, and 3 results give 2 and 1.
            int whCount = Math.Min(3, AllocatorResult.Length-1);
            int whOutCount = AllocatorResult.Length-whCount;
            List<Vector2> outPositions = new List<Vector2>(whOutCount);
            for (int i = 0; i < whOutCount; i++)
            {
                outPositions.Add(AllocatorResult[whCount + i].WorldPosition.WorldToVisual());
            }

            var collectFacts = GetAvailableCollectibleFactories();

            for (int i = 0; i < whCount; i++)
            {
                // Every wormhole receives the same exit list, factories and Random.
                _wormholes.Add(new OneWormhole(Factory.SpriteSheet, AllocatorResult[i].WorldPosition.WorldToVisual(), outPositions, collectFacts, wormholeTeleportRandom));
            }
        }
        
        private List<CollectibleFactory> GetAvailableCollectibleFactories()
        {
            IChunkConfigProducer ccp = GameComponents.Instance.GameplayScreen.Experiment.ChunkConfigProducer;
            // Uses the chunk of this obstacle's own block module.
            int lastLevelChunk = BlockModule.LevelChunk.Id;
            GeneratorConfig gConfig = ccp.GetConfig(lastLevelChunk); // gets the last one generated
            return gConfig.CollectibleFactories;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            foreach (var h in _wormholes)
            {
                h.Update(time);
            }
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            foreach (var h in _wormholes)
            {
                h.Draw(time);
            }
        }
    }
}
