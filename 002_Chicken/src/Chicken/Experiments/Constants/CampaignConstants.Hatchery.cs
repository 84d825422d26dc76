/*
 * Builds the campaign's fixed data: a static constructor fills a shared table of per-experiment
 * descriptions, and static factory methods each return the level setup for one experiment. Every
 * factory call constructs new chunk, obstacle, collectible and module objects, so no setup
 * instance is shared between callers. Descriptions are read through GetDescription, which falls
 * back to a zero-medal default for experiments that have no entry.
 */
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Modules;
using Jalnonor.Games.Motions.DataTypes;
using System.Collections.Generic;

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// Runs once, before the first use of any static member of CampaignConstants. The
        /// dictionary must be created before the Create*Descriptions calls, because AddDescription
        /// writes straight into it.
        /// </summary>
        static CampaignConstants()
        {
            // Shared by every AddDescription call and by GetDescription.
            experimentDescriptions = new Dictionary<EExperiment, ExperimentDescriptions>();
            CreateTrialDescriptions();
            CreateHatcheryDescriptions();
            CreateButcheryDescriptions();
            CreateCemeteryDescriptions();
            CreateMilitaryDescriptions();
            CreatePhysicsDescriptions();
            CreateAquariumDescriptions();
            CreateDojoDescriptions();
            CreateChallengeDescriptions();
        }

        #region Experiments

        public static ExperimentConstants CanChickenSurviveObstacles()
        {
            // One chunk entry, no effects, three obstacle kinds sharing identical settings, no
            // collectibles and no module overrides.
            return new ExperimentConstants(new ChunkConstants[]{
                new ChunkConstants(10, 0f, 0f, 15, 0, 1.0f)
            }, false, new EEffect[] { },
                new List<ObstacleSettings>()
                {
                    new ObstacleSettings(EObstacle.Saw,100,100,10,0,true),
                    new ObstacleSettings(EObstacle.FanInTheAir,100,100,10,0,true),
                    new ObstacleSettings(EObstacle.Spike,100,100,10,0,true)
                },
                new List<CollectibleSettings>(), new Dictionary<EModule, ModuleSettings>());
        }

        public static ExperimentConstants CanChickenBePatient()
        {
            // The only setup here that passes module settings. The two barrier-with-padding
            // modules get 150 in the last argument, where the synchronized dual barriers get 50.
            return new ExperimentConstants(new ChunkConstants[]{
                new ChunkConstants(9, 0f, 0f, 10, 0.4f, 1.0f)
            }, false, new EEffect[] { },
                new List<ObstacleSettings>()
                {
                    new ObstacleSettings(EObstacle.Barrier,100,100,10,0,true)
                },
                new List<CollectibleSettings>(), 
                new Dictionary<EModule, ModuleSettings> {
                            { EModule.SyncDualBarrierAntiphase, new ModuleSettings(0, 0, 0, 50) },
                            { EModule.SyncDualBarrier, new ModuleSettings(0, 0, 0, 50) },
                            { EModule.BarrierWithPadding, new ModuleSettings(0, 0, 0, 150) },
                            { EModule.BarrierWithPadding2, new ModuleSettings(0, 0, 0, 150) },
                });
        }

        public static ExperimentConstants InstantPowerupsTutorial()
        {
            // Collectibles are given here alongside obstacles. Indestructoid is the only
            // collectible with a negative third value (-10).
            return new ExperimentConstants(new ChunkConstants[] { new ChunkConstants(5, 5f, 5f, 15, 0f, 1.0f) }, 
                false, new EEffect[] { },
                new List<ObstacleSettings>()
                {
                    new ObstacleSettings(EObstacle.Saw,100,100,10),
                    new ObstacleSettings(EObstacle.FanInTheAir,100,100,10),
                    new ObstacleSettings(EObstacle.Spike,50,100,10,0)
                },
                new List<CollectibleSettings>() 
                { 
                    new CollectibleSettings(ECollectible.Lantern,15,100,10,true), 
                    new CollectibleSettings(ECollectible.Sausage,15,100,10,true),
                    new CollectibleSettings(ECollectible.Indestructoid,15,100,-10,true)
                },
                new Dictionary<EModule, ModuleSettings>());
        }

        public static ExperimentConstants UseExtraHelp()
        {
            // All three collectibles share the same arguments (100, 100, -10, true).
            return new ExperimentConstants(
                new ChunkConstants[] { new ChunkConstants(10, 0f, 10f, 20, 0f, 1.0f) },
                false, new EEffect[] { },
                new List<ObstacleSettings>() 
                { 
                    new ObstacleSettings(EObstacle.Saw,100,100,10,0), 
                    new ObstacleSettings(EObstacle.FanInTheAir,60,100,10,0),
                    new ObstacleSettings(EObstacle.Barrier,40,100,10,0),
                    new ObstacleSettings(EObstacle.Spike,50,100,10,0)
                },
                new List<CollectibleSettings>(){ 
                    new CollectibleSettings(ECollectible.SpeedUp,100,100,-10,true), 
                    new CollectibleSettings(ECollectible.CornMagnet,100,100,-10,true), 
                    new CollectibleSettings(ECollectible.SpeedDown,100,100,-10,true)},
                    new Dictionary<EModule, ModuleSettings>());
        }

        public static ExperimentConstants MultiplierTutorial()
        {
            // The first three obstacles pass 100 and true in their last two arguments; Spike uses
            // the five-argument form with 0.
            return new ExperimentConstants(new ChunkConstants[]{
                new ChunkConstants(5, 10f, 3f, 20, 0f, 1.0f)
            }, false, new EEffect[] { },
                new List<ObstacleSettings>()
                {
                    new ObstacleSettings(EObstacle.Saw,60,100,10,100,true),
                    new ObstacleSettings(EObstacle.FanInTheAir,50,100,10,100,true),
                    new ObstacleSettings(EObstacle.Barrier,50,100,10,100,true),
                    new ObstacleSettings(EObstacle.Spike,50,100,10,0)
                },
                new List<CollectibleSettings>() 
                { 
                    new CollectibleSettings(ECollectible.Lantern,15,100,10), 
                    new CollectibleSettings(ECollectible.Sausage,15,100,10),
                    new CollectibleSettings(ECollectible.Indestructoid,5,100,-10)
                },
                new Dictionary<EModule, ModuleSettings>());
        }

        public static ExperimentConstants LongSurvival()
        {
            // Seven chunk entries, supplied in order and built with the four-argument
            // ChunkConstants constructor. The later entries repeat values, for example three
            // consecutive (9, 6f, 6f, 10) chunks.
            return new ExperimentConstants(new ChunkConstants[] {
                new ChunkConstants(7, 4f, 4f, 10),
                new ChunkConstants(8, 5f, 5f, 10),
                new ChunkConstants(9, 5f, 5f, 10),
                new ChunkConstants(9, 5f, 5f, 10),
                new ChunkConstants(9, 6f, 6f, 10),
                new ChunkConstants(9, 6f, 6f, 10),
                new ChunkConstants(9, 6f, 6f, 10)
 
            }, false, new EEffect[] { },
                new List<ObstacleSettings>()
                {
                    new ObstacleSettings(EObstacle.Saw,100,100,10),
                    new ObstacleSettings(EObstacle.FanInTheAir,100,100,10),
                    new ObstacleSettings(EObstacle.BootOnAStick,50,100,10,100,false),
                    new ObstacleSettings(EObstacle.Barrier,50,100,10,100,false),
                    new ObstacleSettings(EObstacle.Spike,30,100,5,0)
                },
                new List<CollectibleSettings>() 
                { 
                    new CollectibleSettings(ECollectible.SpeedUp,65,100,-10), 
                    new CollectibleSettings(ECollectible.CornMagnet,75,100,-10), 
                    new CollectibleSettings(ECollectible.SpeedDown,65,100,-10),
                    new CollectibleSettings(ECollectible.Lantern,15,100,10), 
                    new CollectibleSettings(ECollectible.Indestructoid,30,100,-10),
                    new CollectibleSettings(ECollectible.Sausage,50,100,10)
                },
                new Dictionary<EModule, ModuleSettings>());
        }

        #endregion

        #region Descriptions

        /// <summary>
        /// Never returns null. An experiment with no registered entry gets a new description with
        /// bronze, silver and gold all 0 and the default hint and goal clips. This default is not
        /// added to the table, so each miss builds a fresh object.
        /// </summary>
        public static ExperimentDescriptions GetDescription(EExperiment experiment)
        {
            ExperimentDescriptions description;
            if (!experimentDescriptions.TryGetValue(experiment, out description))
            {
                // With 0 thresholds, any score meets every medal threshold.
                description = new ExperimentDescriptions(experiment, 0, 0, 0, ClipDescription.Default, ClipDescription.DefaultGoal);
            }
            return description;
        }

        /// <summary>
        /// Wraps the plain name in a ClipDescription and passes it as the hints clip.
        /// Dictionary.Add throws ArgumentException if the same experiment is registered twice.
        /// </summary>
        private static void AddDescription(EExperiment experiment, int bronze, int silver, int gold, string name, ClipDescription objectiveUI)
        {
            experimentDescriptions.Add(experiment, new ExperimentDescriptions(experiment, bronze, silver, gold, new ClipDescription(name), objectiveUI));
        }

        /// <summary>
        /// Takes both clips explicitly. A duplicate experiment throws, exactly as in the other
        /// overload.
        /// </summary>
        private static void AddDescription(EExperiment experiment, int bronze, int silver, int gold, ClipDescription hintsClip, ClipDescription goalClip)
        {
            experimentDescriptions.Add(experiment, new ExperimentDescriptions(experiment, bronze, silver, gold, hintsClip, goalClip));
        }

        #endregion
    }
}
