/*
 * Defines the physics-themed experiments of the campaign as fixed data. CreatePhysicsDescriptions
 * registers fourteen experiments through AddDescription, pairing each EExperiment value with a
 * clip and a goal. Nine public static builders each assemble one ExperimentConstants from four
 * parts: a chunk table, a spikes flag, persistent effects, and obstacle and collectible lists.
 * Every builder allocates new arrays, lists and dictionaries on each call, so changing a returned
 * object does not affect later calls. The builders share no state and can be called in any order.
 */
namespace Chicken.Experiments.Constants
{
    using Chicken.Environment;
    using Chicken.Modules;
    using Jalnonor.Games.Motions.DataTypes;
    using System.Collections.Generic;

    public partial class CampaignConstants
    {
        /// <summary>
        /// Registers the clip and goal for each physics experiment, one AddDescription call per
        /// EExperiment value. In every call the fourth number is exactly twice the third; for
        /// example, 300 and 600 for the warm-up and 6000 and 12000 for the shrunken chicken. The
        /// second number is 0 when the goal is SurviveGoal or CountObjectiveGreaterThan. With
        /// CountObjective it equals that objective's count, as in 15 with "EMPActions" and 15, so
        /// change both together to keep that pattern.
        /// </summary>
        private static void CreatePhysicsDescriptions()
        {
            // Survival experiments pass 0 as the second argument and use the shared SurviveGoal
            // member rather than building a new objective.
            AddDescription(EExperiment.PhysicsWarmUp, 0, 300, 600, new ClipDescription("physics_warmup"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.Chicken8Bit, 0, 750, 1500, new ClipDescription("physics_pixelated"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.PhysicsCanChickenSlowDown, 0, 375, 750, new ClipDescription("physics_slow"), ClipDescription.SurviveGoal);
            // The counted names ("EMPActions", "SwitchActions", "Dematerializer", "Clones") are
            // plain strings, so a typo here goes unnoticed at compile time.
            AddDescription(EExperiment.HatesElectronics, 15, 1500, 3000, new ClipDescription("physics_electronics"), ClipDescription.CountObjective("EMPActions", 15));
            AddDescription(EExperiment.UseSwitches, 10, 1250, 2500, new ClipDescription("physics_switch"), ClipDescription.CountObjective("SwitchActions", 10));
            AddDescription(EExperiment.ShrunkenChicken, 0, 6000, 12000, new ClipDescription("physics_shrink"), ClipDescription.SurviveGoal);
            // The objective counts "Dematerializer", the same word as the persistent EEffect that
            // DematerializedChicken applies, with a target of 5, which matches the second
            // argument.
            AddDescription(EExperiment.DematerializedChicken, 5, 150, 300, new ClipDescription("physics_desintegrate"), ClipDescription.CountObjective("Dematerializer", 5));
            // AlterGravity and PhysicsTimeAttack use the same objective: the "clock_PH" count must
            // end above 0. Only their clips differ.
            AddDescription(EExperiment.AlterGravity, 0, 1500, 3000, new ClipDescription("physics_gravity"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            AddDescription(EExperiment.SacrificeClones, 10, 650, 1300, new ClipDescription("physics_clone"), ClipDescription.CountObjective("Clones", 10));

            // Instead of naming a clip directly, this entry builds it with QuickReplace. The third
            // string, "PhysicsToken", is spelled the same as the name the objective counts up to
            // 15.
            AddDescription(EExperiment.PhysicsCollectTokens, 15, 3500, 7000,
                ClipDescription.QuickReplace("tokens", "token_item", "PhysicsToken"),
                ClipDescription.CountObjective("PhysicsToken", 15));

            // The clip name "timeattack" has no "physics_" prefix, unlike the other clips
            // registered here.
            AddDescription(EExperiment.PhysicsTimeAttack, 0, 2250, 4500, new ClipDescription("timeattack"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            AddDescription(EExperiment.PhysicsExtraCareful, 0, 750, 1500, new ClipDescription("physics_extracareful"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.CanChickenMakeItOnItsOwn, 0, 350, 700, new ClipDescription("physics_nohelp"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.Escape, 0, 1500, 3000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
        }

        /// <summary>
        /// Builds the mildest set of the physics builders: five chunks, no persistent effects, and
        /// only the seven basic obstacles and six basic collectibles.
        /// </summary>
        public static ExperimentConstants PhysicsWarmUp()
        {
            // Each chunk takes seven constructor arguments. Across these rows only the first value
            // changes, rising from 8 to 12; the last three (0, 1, 5) are the same in every chunk
            // in this file.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(8.0f, 0.0f, 7.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 0.0f, 6.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(11.0f, 0.0f, 5.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(12.0f, 0.0f, 5.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(12.0f, 0.0f, 5.0f, 10, 0.0f, 1.0f, 5)
            };
            // The spikes flag is false in every builder in this file.
            bool spikes = false;
            // An empty array rather than null, so this experiment hands ExperimentConstants a
            // real, zero-length effect list.
            EEffect[] persistentEffects = new EEffect[0];
            // Every obstacle here uses 100 for its first float except RotatingSawInTheAir at 70.
            // The other arguments are the same in every entry.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 70.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100, true)
            };

            // Indestructoid (25) and Antidote (50) get lower first values than the other
            // collectibles (100). All collectibles pass -10 and true, false.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
            };

            // The module map is a new empty dictionary, not null, matching most builders in this
            // file.
            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Matches PhysicsWarmUp except in three places: the chunk rows, a persistent DebugMode
        /// effect, and RotatingSawOnRail set to 120 instead of 100 in its first float.
        /// </summary>
        public static ExperimentConstants Chicken8Bit()
        {
            // The fourth chunk value climbs 8, 9, 10, 10, 10 here, where the warm-up holds it at
            // 10 throughout.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(8.0f, 0.0f, 7.0f, 8, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 0.0f, 6.0f, 9, 0.0f, 1.0f, 5),
                new ChunkConstants(11.0f, 0.0f, 5.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(12.0f, 0.0f, 5.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(13.0f, 0.0f, 4.0f, 10, 0.0f, 1.0f, 5)
            };
            bool spikes = false;
            // DebugMode applies for the whole experiment. Other builders offer it only as a
            // collectible.
            EEffect[] persistentEffects = new EEffect[] { EEffect.DebugMode };
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 70.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 120.0f, 100.0f, 10, 100, true)
            };

            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
            };

            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Builds four chunks that share a second value of 5 and a wider obstacle set than the
        /// warm-up. It also offers DebugMode as a collectible.
        /// </summary>
        public static ExperimentConstants PhysicsCanChickenSlowDown()
        {
            // Unlike the previous two builders, every chunk's second value here is 5 rather than
            // 0.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(13.0f, 5.0f, 7.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(13.0f, 5.0f, 6.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(15.0f, 5.0f, 5.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(15.0f, 5.0f, 5.0f, 10, 0.0f, 1.0f, 5),
            };
            bool spikes = false;
            EEffect[] persistentEffects = new EEffect[0];
            // QuantumBeamGun is the only obstacle in this file whose last flag is false. TeslaCoil
            // and Wormhole use 500 for the second float where every other entry has 100.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 200.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 200.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.QuantumBeamGun, 250.0f, 100.0f, 10, 100, false),
                new ObstacleSettings(EObstacle.TeslaCoil, 250.0f, 500.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 500.0f, 10, 100, true)
            };

            // DebugMode is the only collectible here with a positive fourth value (10 instead of
            // -10).
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 100.0f, 100.0f, 10, true, false)
            };

            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Builds four chunks whose fourth value rises 10, 12, 13, 14. Its obstacle and collectible
        /// lists are tilted toward the EMPActions objective registered for this experiment.
        /// </summary>
        public static ExperimentConstants HatesElectronics()
        {
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(10.0f, 7.0f, 7.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 7.0f, 7.0f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(12.0f, 7.0f, 7.0f, 13, 0.0f, 1.0f, 5),
                new ChunkConstants(13.0f, 7.0f, 7.0f, 14, 0.0f, 1.0f, 5),
            };
            bool spikes = false;
            EEffect[] persistentEffects = new EEffect[0];
            // The four obstacles listed first take 250 as their first float. The older obstacles
            // drop to 50, and Wormhole keeps 100.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.TargetingLaser, 250.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Drone, 250.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.QuantumBeamGun, 250.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TeslaCoil, 250.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.PhysicsSpike, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100, true),
            };

            // EMP's first float of 600 is six times the 100 of most collectibles here.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.EMP, 600.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 100.0f, 100.0f, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true, false),
            };

            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Builds three chunks with an equal first and third value of 10. It is the first builder
        /// in this file to add the Switched obstacle variants.
        /// </summary>
        public static ExperimentConstants UseSwitches()
        {
            // Only the fourth value changes, 10 in the first chunk and 12 in the other two.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(10.0f, 5.0f, 10.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 5.0f, 10.0f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 5.0f, 10.0f, 12, 0.0f, 1.0f, 5)
            };
            bool spikes = false;
            EEffect[] persistentEffects = new EEffect[0];
            // Each Switched obstacle takes 350 in its first float, while its plain counterpart
            // takes 50.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 350.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 350.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 350.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.QuantumBeamGun, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TargetingLaser, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TeslaCoil, 50.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100, true),
            };

            // DebugMode here uses 50 rather than the 100 it takes in the two builders above.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 50.0f, 100.0f, 10, true, false)
            };

            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Builds three chunks and applies a persistent ShrinkRay effect. It uses fifteen
        /// obstacles, all set to 100 in the first float.
        /// </summary>
        public static ExperimentConstants ShrunkenChicken()
        {
            // Both the first and fourth values grow from chunk to chunk: 8/10, 10/12 and 15/15.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(8.0f, 6.0f, 7.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 6.0f, 7.0f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(15.0f, 6.0f, 7.0f, 15, 0.0f, 1.0f, 5)
            };
            bool spikes = false;
            // ShrinkRay is active for the whole experiment, not only when picked up.
            EEffect[] persistentEffects = new EEffect[] { EEffect.ShrinkRay };
            // Every obstacle carries identical settings here, so none is singled out the way they
            // are in the earlier builders.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100, true),
            };

            // Antidote is left out here, unlike the earlier builders, while EMP keeps the default
            // 100.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.EMP, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 50.0f, 100.0f, 10, true, false)
            };

            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Builds three chunks with the Dematerializer effect always on. Its goal counts
        /// "Dematerializer" up to 5, and the experiment passes null for its module map.
        /// </summary>
        public static ExperimentConstants DematerializedChicken()
        {
            // The third value drops 7, 6, 5 across the chunks, while the first value ends higher
            // (8, 8, 10).
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(8.0f, 6.0f, 7.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(8.0f, 6.0f, 6.0f, 10, 0.0f, 1.0f, 5),
                new ChunkConstants(10.0f, 6.0f, 5.0f, 10, 0.0f, 1.0f, 5)
            };
            bool spikes = false;
            // The persistent Dematerializer effect shares its name with the counted objective
            // registered for this experiment.
            EEffect[] persistentEffects = new EEffect[] { EEffect.Dematerializer };
            // Singularity uses 100 as its integer where every other obstacle in this file uses 10.
            // AnimatedBarrier's first float of 500 is the largest in this list.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 200.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 200.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 500.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 100, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100, true)
            };

            // Indestructoid and SpeedDown pass false for the first flag, unlike the other
            // collectibles. ShrinkRay and DebugMode use a positive fourth value.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25.0f, 100.0f, -10, false, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, false, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SlowMo, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.ShrinkRay, 50.0f, 100.0f, 10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 50.0f, 100.0f, 10, true, false)
            };

            // Unlike most builders, the module map is null here, so any code that reads it for
            // this experiment gets null and not an empty map.
            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Builds a single long chunk and a small set of gravity-focused obstacles. It passes null
        /// for both persistent effects and modules.
        /// </summary>
        public static ExperimentConstants AlterGravity()
        {
            // Only one chunk, with a fourth value of 60, where the other builders use 8 to 15 for
            // each of several chunks.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(10.0f, 4.0f, 7.0f, 60, 0.0f, 1.0f, 5)
            };
            // No persistentEffects variable is declared here; the constructor call below passes
            // null in its place.
            bool spikes = false;
            // Five obstacles use 0 for their integer after the 10, where the rest of the file uses
            // 100. Wormhole alone keeps 100.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.AntigravityField, 60.0f, 100.0f, 10, 0, true),
                new ObstacleSettings(EObstacle.EnhancedGravityField, 250.0f, 100.0f, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 60.0f, 100.0f, 10, 0, true),
                new ObstacleSettings(EObstacle.Singularity, 50.0f, 100.0f, 10, 0, true),
                new ObstacleSettings(EObstacle.PhysicsSpike, 50.0f, 100.0f, 10, 0, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100, true),
            };

            // Indestructoid and SpeedDown again pass false for the first flag. ShrinkRay here
            // keeps -10, while DematerializedChicken and SacrificeClones give it 10.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50.0f, 100.0f, -10, false, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, false, false),
                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 50.0f, 100.0f, 10, true, false),
                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, -10, true, false),
            };

            // Passes null for both the persistent effects and the module map, unlike any other
            // builder here.
            return new ExperimentConstants(chunks, spikes, null, obstacles, collectibles, null);
        }

        /// <summary>
        /// Builds four chunks and the largest obstacle list in this file, sixteen entries,
        /// including both gravity fields. Clone is the most heavily weighted collectible, which
        /// fits the "Clones" objective.
        /// </summary>
        public static ExperimentConstants SacrificeClones()
        {
            // Every chunk shares a second value of 4 and a third of 10. The first value rises 10,
            // 12, 15, 15, and the fourth 12, 12, 15, 15.
            ChunkConstants[] chunks = new ChunkConstants[] {
                new ChunkConstants(10.0f, 4.0f, 10.0f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(12.0f, 4.0f, 10.0f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(15.0f, 4.0f, 10.0f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(15.0f, 4.0f, 10.0f, 15, 0.0f, 1.0f, 5)
            };
            bool spikes = false;
            EEffect[] persistentEffects = new EEffect[0];
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100, true),
                new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100, true),

            };

            // No Indestructoid, Antidote, RandomCollectible or DebugMode here. Clone's first float
            // of 600 matches EMP's value in HatesElectronics.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.EMP, 100.0f, 100.0f, -10, true, false),
                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, 10, true, false),
                new CollectibleSettings(ECollectible.Clone, 600.0f, 100.0f, -10, true, false)
            };

            // Returns an empty module map rather than null, as the builders before
            // DematerializedChicken do.
            return new ExperimentConstants(chunks, spikes, persistentEffects, obstacles, collectibles, new Dictionary<EModule, ModuleSettings>());
        }
    }
}
