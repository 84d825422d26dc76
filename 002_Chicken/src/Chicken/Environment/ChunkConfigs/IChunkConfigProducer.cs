/*
 * Contract for sources of per-chunk generator configuration, set up from an experiment, exposing
 * chunk count or infinity, newly unlocked content, and obstacle, collectible and effect factories.
 */
using System;
using System.Collections.Generic;

using Chicken.Collectibles;
using Jalnonor.Games.Common.Rendering;
using Chicken.Obstacles.Factories;
using Chicken.Experiments;

namespace Chicken.Environment.ChunkConfigs
{
    public interface IChunkConfigProducer
    {
        void Init(Experiment exp);

        GeneratorConfig GetConfig(int chunkId);

        bool IsInfinite { get; }
        int NrOfChunks { get; }

        /// <summary>
        /// Returns the sprite and name for a chunk through out parameters.
        /// </summary>
        void GetNewlyUnlocked(int chunkId, out StaticSprite sprite, out string name);

        Dictionary<EObstacle, ObstacleFactory> ObstacleFactories { get; }
        Dictionary<ECollectible, CollectibleFactory> CollectibleFactories { get; }

        IEnumerable<EEffect> AllEffects { get; }
    }
}
