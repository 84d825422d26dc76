/*
 * Bundles the chunk constants, the lists of obstacle factories, collectible factories and module
 * data, and the settings dictionaries keyed by obstacle, collectible and module kind. They are
 * plain public fields with no logic.
 */
using System;
using System.Collections.Generic;

using Chicken.Collectibles;
using Chicken.Modules;
using Chicken.Obstacles.Factories;

namespace Chicken.Environment
{
    public class GeneratorConfig
    {
        public ChunkConstants LevelChunkConstants;
        public List<ObstacleFactory> ObstacleFactories;
        public List<CollectibleFactory> CollectibleFactories;
        public List<ModuleData> Modules;
        public IDictionary<EObstacle, ObstacleSettings> ObstacleSettings;
        public IDictionary<ECollectible, CollectibleSettings> CollectibleSettings;
        public IDictionary<EModule, ModuleSettings> ModuleSettings;
    }
}
