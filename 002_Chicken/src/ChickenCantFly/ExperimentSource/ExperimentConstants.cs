using System.Collections.Generic;
using System.Linq;
using Chicken.Environment;
using Chicken.Modules;
namespace Chicken.Experiments
{
    /// <summary>
    /// Used for any experiment data that needs to be serialized
    /// </summary>
    public class ExperimentConstants
    {
        public EEffect[] ExtraEffects;
        public ChunkConstants[] Chunks;
        public bool IsInfinite;
        public SerializableDictionary<ECollectible, CollectibleSettings> CollectiblesSettings;
        public SerializableDictionary<EModule, ModuleSettings> ModulesSettings;
        public ModuleData[] AdditionalModules;

        public SerializableDictionary<EObstacle, ObstacleSettings> ObstaclesSettings { get; set; }

        public ExperimentConstants(ChunkConstants[] chunks, bool isInfinite, EEffect[] extraEffects,
                                   List<ObstacleSettings> obstSettings, List<CollectibleSettings> collSettings,
                                   Dictionary<EModule, ModuleSettings> moduleSettings)
        {
            ExtraEffects = extraEffects ?? new EEffect[0];
            Chunks = chunks;
            IsInfinite = isInfinite;

            ObstaclesSettings = new SerializableDictionary<EObstacle, ObstacleSettings>();
            var obst = obstSettings ?? Enumerable.Empty<ObstacleSettings>();
            foreach (var setting in obst)
            {
                ObstaclesSettings.Add(setting.Name, setting);
            }
            CollectiblesSettings = new SerializableDictionary<ECollectible, CollectibleSettings>();
            var coll = collSettings ?? Enumerable.Empty<CollectibleSettings>();
            foreach (var setting in coll)
            {
                CollectiblesSettings.Add(setting.Name, setting);
            }
            ModulesSettings = (moduleSettings == null) ?
                new SerializableDictionary<EModule, ModuleSettings>() :
                new SerializableDictionary<EModule, ModuleSettings>(moduleSettings);
        }
        //default ctor needed for serialization
        public ExperimentConstants()
        {

        }
    }
}
