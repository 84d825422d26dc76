/*
 * Holds a fixed, hand-set level layout. FixedParamsICCPSettings lists per-chunk data plus extra
 * effects and an endless flag. FixedChunkData bundles one chunk's constants with its obstacle,
 * collectible and module settings, each keyed by type.
 */
using System.Collections.Generic;
using Chicken.Modules;

namespace Chicken.Environment.ChunkConfigs
{
    public class FixedParamsICCPSettings
    {
        public FixedChunkData[] ChunksData;
        public bool IsEndless;
        public EEffect[] ExtraEffects;

        public FixedParamsICCPSettings(FixedChunkData[] fixedChunkData, EEffect[] effects = null, bool isEndless = false)
        {
            ChunksData = fixedChunkData;
            // A null effects argument becomes an empty array, so ExtraEffects can be enumerated
            // without a null check.
            ExtraEffects = effects ?? new EEffect[0];
            IsEndless = isEndless;
        }

        /// <summary>
        /// Leaves every field at its default: null arrays and IsEndless false.
        /// </summary>
        public FixedParamsICCPSettings()
        { }
    }

    public class FixedChunkData
    {
        public ChunkConstants ChunkConstants;
        public SerializableDictionary<EObstacle, ObstacleSettings> ObstaclesSettings;
        public SerializableDictionary<ECollectible, CollectibleSettings> CollectiblesSettings;
        public SerializableDictionary<EModule, ModuleSettings> ModulesSettings;

        public FixedChunkData(ChunkConstants chunkConstants, List<ObstacleSettings > obstacleSettings, List<CollectibleSettings > collectibleSettings, SerializableDictionary<EModule, ModuleSettings > modSettings)
        {
            this.ChunkConstants = chunkConstants;

            // Obstacle and collectible lists are re-keyed by each setting's Name; module settings
            // arrive already keyed and are stored as given.
            ObstaclesSettings = new SerializableDictionary<EObstacle,ObstacleSettings>();
            foreach (var obstacleSetting in obstacleSettings)
            {
                ObstaclesSettings.Add(obstacleSetting.Name, obstacleSetting );
            }

            CollectiblesSettings = new SerializableDictionary<ECollectible, CollectibleSettings>();
            foreach (var collsit in collectibleSettings)
            {
                CollectiblesSettings.Add(collsit.Name, collsit);
            }

            ModulesSettings = modSettings;
        }
        
        public FixedChunkData()
        { }
    }
}
