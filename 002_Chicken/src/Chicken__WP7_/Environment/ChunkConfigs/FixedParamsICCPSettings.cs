using System.Collections.Generic;
using Chicken.Modules;

namespace Chicken.Environment.ChunkConfigs
{
    public class FixedParamsICCPSettings
    {
        public FixedChunkData[] ChunksData;
        public bool IsEndless;
        public EEffect[] ExtraEffects;

        public FixedParamsICCPSettings(FixedChunkData[] chunks, EEffect[] extraEffects = null, bool isEndless = false)
        {
            ChunksData = chunks;
            ExtraEffects = extraEffects ?? new EEffect[0];
            IsEndless = isEndless;
        }

        public FixedParamsICCPSettings()
        { }
    }

    public class FixedChunkData
    {
        public ChunkConstants ChunkConstants;
        public SerializableDictionary<EObstacle, ObstacleSettings> ObstaclesSettings;
        public SerializableDictionary<ECollectible, CollectibleSettings> CollectiblesSettings;
        public SerializableDictionary<EModule, ModuleSettings> ModulesSettings;

        public FixedChunkData(ChunkConstants chunkConstants, List<ObstacleSettings > obstSettings, List<CollectibleSettings > collSettings, SerializableDictionary<EModule, ModuleSettings > modSettings)
        {
            this.ChunkConstants = chunkConstants;

            ObstaclesSettings = new SerializableDictionary<EObstacle,ObstacleSettings>();
            foreach (var obstacleSetting in obstSettings)
            {
                ObstaclesSettings.Add(obstacleSetting.Name, obstacleSetting );
            }

            CollectiblesSettings = new SerializableDictionary<ECollectible, CollectibleSettings>();
            foreach (var collsit in collSettings)
            {
                CollectiblesSettings.Add(collsit.Name, collsit);
            }

            ModulesSettings = modSettings;
        }
        
        public FixedChunkData()
        { }
    }
}
