/*
 * Turns the fixed data of each chunk into a GeneratorConfig once, at construction. One obstacle
 * factory and one collectible factory are shared per distinct kind across all chunks. GetConfig
 * hands the configs out by chunk index and, when the experiment is endless, clamps to the last
 * one. Init must run before AllEffects is read, since Init gathers the effects of the factories
 * and the settings' extras. GetNewlyUnlocked compares a chunk with the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Experiments;
using Chicken.Modules;
using Chicken.Obstacles.Factories;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Environment.ChunkConfigs
{
    /// <summary>
    /// Gives every chunk the fixed params written for it (its chunk constants, obstacles, collectibles and modules);
    /// nothing is unlocked at random. Past the last chunk an endless experiment keeps the last chunk's params.
    /// </summary>
    public class FixedParamsChunkConfigProducer : IChunkConfigProducer
    {
        private FixedParamsICCPSettings _settings;

        private GeneratorConfig[] _configs;

        /// <summary>
        /// One entry per distinct obstacle over all chunks, so chunks that share an obstacle share
        /// its factory.
        /// </summary>
        private Dictionary<EObstacle, ObstacleFactory> _obstacleFactories = new Dictionary<EObstacle, ObstacleFactory>();
        private Dictionary<ECollectible, CollectibleFactory> _collFactories = new Dictionary<ECollectible, CollectibleFactory>();

        private EEffect[] _allEffects;

        public FixedParamsChunkConfigProducer(FixedParamsICCPSettings settings)
        {
            _settings = settings;

            // Factories are created before the configs below, which look them up by key.
            foreach (FixedChunkData chunk in settings.ChunksData)
            {
                foreach (EObstacle obs in chunk.ObstaclesSettings.Keys)
                {
                    if (!_obstacleFactories.ContainsKey(obs))
                        _obstacleFactories.Add(obs, ObstacleFactory.GetNewFactoryInstance(obs));
                }

                foreach (ECollectible coll in chunk.CollectiblesSettings.Keys)
                {
                    if (!_collFactories.ContainsKey(coll))
                        _collFactories.Add(coll, CollectibleFactory.ByName[coll]);
                }
            }

            ModulesData mds = ModulesData.Instance;
            // One config per chunk, in ChunksData order, so a chunk's index is its config's index;
            // the settings dictionaries are handed on as they are.
            _configs = settings.ChunksData.Select(chunk => new GeneratorConfig
            {
                LevelChunkConstants = chunk.ChunkConstants,
                ObstacleFactories = chunk.ObstaclesSettings.Keys.Select(obs => _obstacleFactories[obs]).ToList(),
                CollectibleFactories = chunk.CollectiblesSettings.Keys.Select(coll => _collFactories[coll]).ToList(),
                Modules = chunk.ModulesSettings.Keys.Select(em => mds[em]).ToList(),
                ObstacleSettings = chunk.ObstaclesSettings,
                CollectibleSettings = chunk.CollectiblesSettings,
                ModuleSettings = chunk.ModulesSettings
            }).ToArray();
        }

        /// <summary>
        /// Effects are gathered without removing duplicates, so two factories with the same effect
        /// add it twice. Until this runs, AllEffects is null.
        /// </summary>
        public void Init(Experiment exp)
        {
            List<EEffect> allEffects = new List<EEffect>();

            foreach (ObstacleFactory of in _obstacleFactories.Values)
                allEffects.AddRange(of.Effects);

            foreach (CollectibleFactory cf in _collFactories.Values)
                allEffects.AddRange(cf.Effects);

            allEffects.AddRange(_settings.ExtraEffects);

            _allEffects = allEffects.ToArray();
        }

        public GeneratorConfig GetConfig(int chunkId)
        {
            // For a finite run, any index past the last chunk has no config and gets null.
            if (!_settings.IsEndless && chunkId >= _configs.Length)
                return null;

            // When endless, indexes past the end reuse the last config: e.g. 3 chunks and chunkId
            // 7 give _configs[2].
            return _configs[Math.Min(chunkId, _configs.Length - 1)];
        }

        public bool IsInfinite
        {
            get { return _settings.IsEndless; }
        }

        public int NrOfChunks
        {
            // Counts the chunk data, even for an endless experiment.
            get { return _settings.ChunksData.Length; }
        }

        /// <summary>
        /// What a chunk has that the chunk before it did not: first a new obstacle, else a new collectible.
        /// </summary>
        public void GetNewlyUnlocked(int chunkId, out StaticSprite sprite, out string name)
        {
            // Both stay null when nothing new is found.
            sprite = null;
            name = null;

            FixedChunkData[] chunks = _settings.ChunksData;
            // Chunk 0 has no previous chunk to compare with, and out-of-range ids have no data.
            if (chunkId <= 0 || chunkId >= chunks.Length)
                return;

            FixedChunkData previous = chunks[chunkId - 1];
            FixedChunkData current = chunks[chunkId];

            // Obstacles are checked first and yield only a name; for them the sprite stays null.
            foreach (EObstacle obs in current.ObstaclesSettings.Keys)
            {
                if (!previous.ObstaclesSettings.ContainsKey(obs))
                {
                    name = current.ObstaclesSettings[obs].DisplayName;
                    return;
                }
            }

            // Reached only when no obstacle is new; the first new collectible in key order
            // supplies both the sprite and the name.
            foreach (ECollectible coll in current.CollectiblesSettings.Keys)
            {
                if (!previous.CollectiblesSettings.ContainsKey(coll))
                {
                    sprite = _collFactories[coll].UnlockSprite;
                    name = current.CollectiblesSettings[coll].DisplayName;
                    return;
                }
            }
        }

        public Dictionary<EObstacle, ObstacleFactory> ObstacleFactories
        {
            get { return _obstacleFactories; }
        }

        public Dictionary<ECollectible, CollectibleFactory> CollectibleFactories
        {
            get { return _collFactories; }
        }

        public IEnumerable<EEffect> AllEffects
        {
            get { return _allEffects; }
        }
    }
}
