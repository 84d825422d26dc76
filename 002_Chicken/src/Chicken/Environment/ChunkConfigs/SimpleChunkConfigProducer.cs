/*
 * Builds the generator configuration for each level chunk from ExperimentConstants. The
 * constructor creates one factory per configured obstacle and collectible, resolves module data
 * and wires three ContentSettings into a single GeneratorConfig. Init then creates the
 * FactoryContainer and gathers all effects. GetConfig fills that same GeneratorConfig for the
 * requested chunk and returns it, so each call overwrites what earlier calls returned. Init must
 * run before GetConfig or GetNewlyUnlocked, since both use the container it creates.
 */
using System.Collections.Generic;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Environment.Creators;
using Chicken.Experiments;
using Chicken.Modules;
using Chicken.Obstacles.Factories;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Environment.ChunkConfigs
{
    public class SimpleChunkConfigProducer : IChunkConfigProducer
    {
        #region Public Methods and Operators
        public SimpleChunkConfigProducer(ExperimentConstants constants)
        {
            _constants = constants;

            _config = new GeneratorConfig();

            _collSettings = new ContentSettings<ECollectible, CollectibleSettings>(constants.CollectiblesSettings);
            // Exception maps start empty and are replaced on every GetConfig call with the ones
            // the container reports for that chunk.
            _collSettings.ProbabilityExceptions = new Dictionary<ECollectible, float>();
            _obstSettings = new ContentSettings<EObstacle, ObstacleSettings>(constants.ObstaclesSettings);
            _obstSettings.ProbabilityExceptions = new Dictionary<EObstacle, float>();
            _modSettings = new ContentSettings<EModule, ModuleSettings>(constants.ModulesSettings);
            _modSettings.ProbabilityExceptions = new Dictionary<EModule, float>();

            _config.CollectibleSettings = _collSettings;
            _config.ObstacleSettings = _obstSettings;
            _config.ModuleSettings = _modSettings;

            ModulesData mds = ModulesData.Instance;
            // Each module key is looked up by indexer in ModulesData.
            _config.Modules = constants.ModulesSettings.Keys.Select(em => mds[em]).ToList();

            #region Dictionaries

            foreach (EObstacle obs in constants.ObstaclesSettings.Keys)
            {
                _obstacleFactories.Add(obs, ObstacleFactory.GetNewFactoryInstance(obs));
            }

            foreach (ECollectible coll in constants.CollectiblesSettings.Keys)
            {
                _collFactories.Add(coll, CollectibleFactory.ByName[coll]);
            }

            #endregion
        }
        #endregion

        #region Fields

        private ExperimentConstants _constants;

        private GeneratorConfig _config;

        private Dictionary<EObstacle, ObstacleFactory> _obstacleFactories = new Dictionary<EObstacle, ObstacleFactory>();
        private Dictionary<ECollectible, CollectibleFactory> _collFactories = new Dictionary<ECollectible, CollectibleFactory>();

        private FactoryContainer _mahFactories;

        private ContentSettings<ECollectible, CollectibleSettings> _collSettings;
        private ContentSettings<EObstacle, ObstacleSettings> _obstSettings;
        private ContentSettings<EModule, ModuleSettings> _modSettings;

        #endregion

        public void Init(Experiment experiment)
        {
            // The container receives the constants, a hash of the gameplay screen's seed and this
            // producer.
            _mahFactories = new FactoryContainer(_constants, GameComponents.Instance.GameplayScreen.TheSeed.GetHashCode(), this);

            ComputeEffects();
        }

        private void ComputeEffects()
        {
            // Concatenates effects from each obstacle factory, then each collectible factory, then
            // the constants' extra effects, keeping duplicates; AllEffects stays null until this
            // runs.
            List<EEffect> allEffects = new List<EEffect>();

            foreach (ObstacleFactory of in _obstacleFactories.Values)
                allEffects.AddRange(of.Effects);

            foreach (CollectibleFactory of in _collFactories.Values)
                allEffects.AddRange(of.Effects);

            allEffects.AddRange(_constants.ExtraEffects);

            _allEffects = allEffects.ToArray();
        }

        public GeneratorConfig GetConfig(int chunkId)
        {
            // Example with three chunks: chunk 5 returns null when the level is finite; when it is
            // infinite, chunks 3 and above reuse Chunks[2].
            if (!_constants.IsInfinite && chunkId >= _constants.Chunks.Length) 
                return null;

            _config.LevelChunkConstants = chunkId >= _constants.Chunks.Length ? _constants.Chunks[_constants.Chunks.Length - 1] : _constants.Chunks[chunkId];

            List<ObstacleFactory> obs;
            Dictionary<EObstacle, float> obsExcepts;
            // Each call replaces the factory lists and probability exceptions, so an earlier
            // chunk's values do not carry over.
            _mahFactories.GetObstacles(chunkId, out obs, out obsExcepts);
            _config.ObstacleFactories = obs;
            _obstSettings.ProbabilityExceptions = obsExcepts;

            List<CollectibleFactory> colls;
            Dictionary<ECollectible, float> collExcepts;
            _mahFactories.GetCollectibles(chunkId, out colls, out collExcepts);
            _config.CollectibleFactories = colls;
            _collSettings.ProbabilityExceptions = collExcepts;

            return _config;
        }

        public Dictionary<EObstacle, ObstacleFactory> ObstacleFactories
        {
            get { return _obstacleFactories; }
        }

        public Dictionary<ECollectible, CollectibleFactory> CollectibleFactories
        {
            get { return _collFactories; }
        }

        private EEffect[] _allEffects;
        public IEnumerable<EEffect> AllEffects
        {
            get { return _allEffects; }
        }
        
        public bool IsInfinite
        {
            get { return _constants.IsInfinite; }
        }

        public void GetNewlyUnlocked(int chunkId, out StaticSprite sprite, out string name)
        {
            // Both outputs stay null when nothing unlocks at this chunk. An unlocked obstacle
            // takes precedence and sets only the name, leaving sprite null; a collectible sets
            // both sprite and name.
            sprite = null;
            name = null;

            ObstacleFactory obs;
            CollectibleFactory coll;

            _mahFactories.GetNewlyUnlocked(chunkId, out obs, out coll);

            if (obs != null)
            {
                name = _constants.ObstaclesSettings[obs.Name].DisplayName;
                return;
            }

            if (coll != null)
            {
                sprite = coll.UnlockSprite;
                name = _constants.CollectiblesSettings[coll.Name].DisplayName;
            }
        }


        /// <summary>
        /// Counts the configured chunks only; when IsInfinite, GetConfig also answers for ids past
        /// this count.
        /// </summary>
        public int NrOfChunks
        {
            get
            {
                return _constants.Chunks.Length;
            }
        }
    }
}
