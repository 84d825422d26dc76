/*
 * Holds the settings of an experiment in a form that can be serialized. These are its chunks, an
 * endless flag, extra effects, settings for obstacles, collectibles and modules keyed by their
 * enum values, and additional modules. The main constructor turns null optional arguments into
 * empty collections and indexes the obstacle and collectible lists by each setting's Name. A
 * second constructor forwards to it by named arguments. The parameterless constructor leaves every
 * member at its default, for the serializer to fill in.
 */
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
        /// <summary>
        /// Neither constructor sets AdditionalModules, so it starts out null.
        /// </summary>
        public ModuleData[] AdditionalModules;

        public SerializableDictionary<EObstacle, ObstacleSettings> ObstaclesSettings { get; set; }

        public ExperimentConstants(ChunkConstants[] chunkConstants, bool isEndless, EEffect[] effects = null,
                                   List<ObstacleSettings> customObstacles = null, List<CollectibleSettings> customCollectibles = null,
                                   Dictionary<EModule, ModuleSettings> moduleSettings = null)
        {
            // A null array becomes an empty array, so readers of ExtraEffects never see null after
            // this constructor.
            ExtraEffects = effects ?? new EEffect[0];
            Chunks = chunkConstants;
            IsInfinite = isEndless;

            ObstaclesSettings = new SerializableDictionary<EObstacle, ObstacleSettings>();
            var obst = customObstacles ?? Enumerable.Empty<ObstacleSettings>();
            foreach (var setting in obst)
            {
                // Each setting is stored under its own Name value.
                ObstaclesSettings.Add(setting.Name, setting);
            }
            CollectiblesSettings = new SerializableDictionary<ECollectible, CollectibleSettings>();
            var coll = customCollectibles ?? Enumerable.Empty<CollectibleSettings>();
            foreach (var setting in coll)
            {
                CollectiblesSettings.Add(setting.Name, setting);
            }
            // A null argument gives an empty dictionary. Otherwise a new SerializableDictionary is
            // built from the dictionary that was passed in.
            ModulesSettings = (moduleSettings == null) ?
                new SerializableDictionary<EModule, ModuleSettings>() :
                new SerializableDictionary<EModule, ModuleSettings>(moduleSettings);
        }

        /// <summary>
        /// Forwards every argument to the main constructor. Its isUnderwater argument is what sets
        /// IsInfinite.
        /// </summary>
        public ExperimentConstants(ChunkConstants[] backgrounds, bool isUnderwater, EEffect[] effects,
                                   List<ObstacleSettings> availableCustomObstacles, List<CollectibleSettings> availableCustomCollectibles,
                                   SerializableDictionary<EModule, ModuleSettings> overPowredModulesTime)
            : this(chunkConstants: backgrounds, isEndless: isUnderwater, effects: effects,
                   customObstacles: availableCustomObstacles, customCollectibles: availableCustomCollectibles,
                   moduleSettings: overPowredModulesTime)
        {
        }
        //default ctor needed for serialization
        public ExperimentConstants()
        {

        }
    }
}
