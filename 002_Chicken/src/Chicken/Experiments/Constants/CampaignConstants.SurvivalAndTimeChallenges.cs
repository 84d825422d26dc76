/*
 * Defines the tuning data for the survival and time-challenge experiments and registers a
 * description entry for each of them. CreateChallengeDescriptions makes one AddDescription call
 * per challenge. Each public builder returns a freshly built ExperimentConstants from five parts:
 * a one-element ChunkConstants array, a corn flag, optional post effects, an obstacle list and a
 * collectible list, plus an optional module map. The builders share no state and can be called in
 * any order. Each time-challenge builder repeats its survival counterpart except for useCorn and
 * the fourth ChunkConstants argument.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Modules;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Motions.DataTypes;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;


namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// Static, so it is shared by every part of the partial class CampaignConstants, with at
        /// most one ExperimentDescriptions per EExperiment key. It has no initializer, so it stays
        /// null until some code assigns it.
        /// </summary>
        private static Dictionary<EExperiment, ExperimentDescriptions> experimentDescriptions;

        /// <summary>
        /// Private, so only code inside CampaignConstants can call it. It makes exactly eleven
        /// AddDescription calls, one per challenge enum value, in a fixed order. If AddDescription
        /// stores entries by key, a repeated enum value here would decide whether that call
        /// overwrites an entry or fails.
        /// </summary>
        private static void CreateChallengeDescriptions()
        {
            // Every entry passes the same numeric triple (0, 10000, 20000, in ascending order) and
            // the same goal. Each call constructs its own ClipDescription instance, while
            // SurviveGoal is one shared static member used by all eleven calls.
            CampaignConstants.AddDescription(EExperiment.BucherySurvivalChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.CemeterySurvivalChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.MilitarySurvivalChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.PhysicsSurvivalChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.AquariumSurvivalChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            // The time-challenge entries use the same SurviveGoal and numbers as the survival
            // entries, so their registered descriptions differ only by enum key.
            CampaignConstants.AddDescription(EExperiment.BucheryTimeChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.CemeteryTimeChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.MilitaryTimeChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.PhysicsTimeChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            CampaignConstants.AddDescription(EExperiment.AquariumTimeChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
            // TimeChallenge is the one key here without a location prefix. It is registered with
            // the same arguments as the others.
            CampaignConstants.AddDescription(EExperiment.TimeChallenge, 0, 10000, 20000, new ClipDescription("physics_scientist"), ClipDescription.SurviveGoal);
        }

        /// <summary>
        /// Each call allocates new arrays, lists and a new dictionary, so a caller that mutates the
        /// result cannot affect later calls. This is the only survival builder that supplies
        /// synchro modules with entries.
        /// </summary>
        public static ExperimentConstants ButcherySurvivalChallenge()
        {
            // This set uses 0.1f as the fifth argument, where the cemetery, military and physics
            // chunks use 0f. The time-challenge version differs only in the fourth argument, 70
            // instead of 30.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 30, 0.1f, 1f, 5)
			};
            // true in every survival builder and false in every time-challenge builder. This flag
            // is one of the two values that tell each time-challenge builder apart from its
            // survival twin.
            bool useCorn = true;
            // Every obstacle here passes 0 as the fifth integer except Forks, which passes 100.
            // RotatingSaw and Forks use 8 as the fourth integer, where the rest use 10. The first
            // float varies per obstacle (50 to 200) while the second stays at 100.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.RotatingSaw, 120f, 100f, 8, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 200f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawInTheAir, 120f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Barrier, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Butcher, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.CowMeat, 70f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Freezer, 70f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Forks, 50f, 100f, 8, 100, true),
				new ObstacleSettings(EObstacle.SpinningMeatChopper, 200f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.BucketOfOrgans, 70f, 100f, 10, 0, true)
			};
            // The last integer is negative for the first seven entries and positive (10) for
            // Sausage, Booze, CornRepellant and DiseasedCorn. Indestructoid alone uses -13 instead
            // of -10. Token has the lowest first float at 10.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>
			{
				new CollectibleSettings(ECollectible.Indestructoid, 80f, 100f, -13, true),
				new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.DeflectionShield, 30f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Antidote, 50f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Token, 10f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Sausage, 200f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Booze, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.CornRepellant, 150f, 100f, 10, true),
                new CollectibleSettings(ECollectible.DiseasedCorn, 120f, 100f, 10, true)
			};
            // A collection initializer calls Dictionary.Add for each pair, so a repeated EModule
            // key here would throw ArgumentException at build time. All three modules take
            // identical ModuleSettings(200, 0, 0, 100f).
            Dictionary<EModule, ModuleSettings> synchroModules = new Dictionary<EModule, ModuleSettings>
			{
				{
					EModule.SyncWithSpinningCleaver,
					new ModuleSettings(200, 0, 0, 100f)
				},
				{
					EModule.SyncQuadBarrier,
					new ModuleSettings(200, 0, 0, 100f)
				},
				{
					EModule.SyncDualSawOnRail,
					new ModuleSettings(200, 0, 0, 100f)
				}
			};
            // null is passed for the third argument, where the military and physics builders pass
            // an empty EEffect array. A null value and an empty array are different values for any
            // code that reads the constants.
            return new ExperimentConstants(chunkConstants, useCorn, null, obstacles, collectibles, synchroModules);
        }
        /// <summary>
        /// Builds the cemetery survival set. Unlike the butchery builder, it passes null for both
        /// the post effects and the module map.
        /// </summary>
        public static ExperimentConstants CemeterySurvivalChallenge()
        {
            // Identical to the military and physics chunks, (20, 6, 9, 30, 0, 1, 5).
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 30, 0f, 1f, 5)
			};
            bool useCorn = true;
            // All sixteen obstacles use 10 and 0 for the two trailing integers. Only the first
            // float varies: ZombieHand is lowest at 50, and RotatingSawOnRail is highest at 300.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.FlyingBat, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.SpiderWeb, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Pentagram, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Torch, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.ZombieBrokenPipe, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Ghost, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Witch, 120f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.ZombieSpike, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.ZombieHand, 50f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.CurseThrower, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Darkness, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Barrier, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSaw, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 300f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.CemeteryChopper, 250f, 100f, 10, 0, true)
			};
            // FrankenCornCorn is the only collectible in this file built with a sixth boolean
            // argument. The first seven entries carry -10 as the integer, and the remaining seven
            // carry 10.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>
			{
                new CollectibleSettings(ECollectible.Indestructoid, 80f, 100f, -10, true),
                new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.HolyCross, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.Antidote, 80f, 100f, -10, true),
                new CollectibleSettings(ECollectible.Token, 15f, 100f, -10, true),
                new CollectibleSettings(ECollectible.HypnoChicken, 70f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Poison, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Curse, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.FrankenCorn, 150f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Lantern, 150f, 100f, 10, true),
                new CollectibleSettings(ECollectible.FrankenCornCorn, 100f, 100f, 10, true, true)
			};
            // The final null means no synchro-module map is supplied. The military builders pass
            // an empty dictionary instead.
            return new ExperimentConstants(chunkConstants, useCorn, null, obstacles, collectibles, null);
        }
        /// <summary>
        /// Builds the military survival set. Its collectible list is created inline in the return
        /// statement rather than in a local variable.
        /// </summary>
        public static ExperimentConstants MilitarySurvivalChallenge()
        {
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 30, 0f, 1f, 5)
			};
            bool useCorn = true;
            // A zero-length array is allocated instead of passing null. This keeps the
            // post-effects argument non-null while naming no effects.
            EEffect[] blurPostEffects = new EEffect[0];
            // Every military obstacle passes 100 as the fifth integer. RotatingSaw is the only one
            // with 8 as the fourth integer. The first float ranges from 100 up to 300 for
            // Bombardment, RotatingSawOnRail and MilitaryChopper.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.TripMine, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.SniperCrosshair, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Flamethrower, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.BrokenPipe, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.BootOnAStick, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Drone, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Helicopter, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.GasCloud, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.MilitarySpike, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.CannonWithBombs, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RobotLauncher, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Bombardment, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RotatingSaw, 150f, 100f, 8, 100, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.MilitaryChopper, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Barrier, 200f, 100f, 10, 100, true)
			};
            // The collectible list is built inline and followed by an empty module dictionary,
            // where the cemetery builder passes null. DrillSergeant is the only collectible here
            // with a positive integer (10). Token has the smallest first float in the file at 5.
            return new ExperimentConstants(chunkConstants, useCorn, blurPostEffects, obstacles, new List<CollectibleSettings>
			{
				new CollectibleSettings(ECollectible.Indestructoid, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Nuke, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Decoy, 200f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Adrenaline, 200f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Bunker, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.MysteryMilitary, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Token, 5f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Antidote, 50f, 100f, -10, true),
				new CollectibleSettings(ECollectible.DrillSergeant, 70f, 100f, 10, true)
			}, new Dictionary<EModule, ModuleSettings>());
        }
        /// <summary>
        /// Builds the physics survival set with the five-argument ExperimentConstants constructor,
        /// so no module map argument is given at all.
        /// </summary>
        public static ExperimentConstants PhysicsSurvivalChallenge()
        {
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 30, 0f, 1f, 5)
			};
            bool useCorn = true;
            // Empty rather than null, like the military builder.
            EEffect[] blurPostEffects = new EEffect[0];
            // All seventeen obstacles share 10 and 100 as the trailing integers. The first float
            // is 100 except RotatingSawInTheAir (150), and AnimatedBarrier and the switched laser
            // and coil (200). RotatingSawOnRail is 300.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.RotatingSaw, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.PhysicsSpike, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.AnimatedBarrier, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Singularity, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RadioactiveCloud, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.QuantumBeamGun, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.TargetingLaser, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.TeslaCoil, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Drone, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Wormhole, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.AntigravityField, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.EnhancedGravityField, 100f, 100f, 10, 100, true)
			};
            // Two entries break the negative-integer pattern: DebugMode and ShrinkRay pass 10,
            // while the other eleven pass -10. DebugMode sits in the middle of the list, so
            // positive and negative entries are not grouped here the way they are in the butchery
            // and cemetery lists.
            return new ExperimentConstants(chunkConstants, useCorn, blurPostEffects, obstacles, new List<CollectibleSettings>
			{
				new CollectibleSettings(ECollectible.Indestructoid, 80f, 100f, -10, true),
				new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Antidote, 50f, 100f, -10, true),
				new CollectibleSettings(ECollectible.RandomCollectible, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.DebugMode, 100f, 100f, 10, true),
				new CollectibleSettings(ECollectible.EMP, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Dematerializer, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SlowMo, 120f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Clone, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Token, 10f, 100f, -10, true),
				new CollectibleSettings(ECollectible.ShrinkRay, 120f, 100f, 10, true)
			});
        }
        /// <summary>
        /// Builds the aquarium survival set. The obstacle and collectible lists come from the
        /// AllAquariumObstacles and AllAquariumCollectibles helpers rather than being written out
        /// here.
        /// </summary>
        public static ExperimentConstants AquariumSurvivalChallenge()
        {
            // Uses the four-argument ChunkConstants constructor and a first value of 24, where
            // every other chunk in this file uses 20 and the seven-argument form.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				 new ChunkConstants(24f, 6f, 9f, 30)
			};

            bool useCorn = true;

            // Post effects are null, and the five-argument constructor leaves out the module map.
            return new ExperimentConstants(chunkConstants, useCorn, null, AllAquariumObstacles(), AllAquariumCollectibles());
        }
        /// <summary>
        /// Mirrors ButcherySurvivalChallenge exactly, with the same obstacles, collectibles and
        /// modules, except for the corn flag and the chunk's fourth argument. A balance change to
        /// one of the two butchery builders has to be copied to the other if they are to stay in
        /// step.
        /// </summary>
        public static ExperimentConstants ButcheryTimeChallenge()
        {
            // 70 replaces the survival chunk's 30. The other six arguments, including the
            // butchery-only 0.1f, are unchanged.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 70, 0.1f, 1f, 5)
			};
            // false here, where every survival builder sets true.
            bool useCorn = false;
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.RotatingSaw, 120f, 100f, 8, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 200f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawInTheAir, 120f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Barrier, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Butcher, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.CowMeat, 70f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Freezer, 70f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Forks, 50f, 100f, 8, 100, true),
				new ObstacleSettings(EObstacle.SpinningMeatChopper, 200f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.BucketOfOrgans, 70f, 100f, 10, 0, true)
			};
            // A copy of the butchery survival collectible list, including Indestructoid's -13.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>
			{
				new CollectibleSettings(ECollectible.Indestructoid, 80f, 100f, -13, true),
				new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.DeflectionShield, 30f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Antidote, 50f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Token, 10f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Sausage, 200f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Booze, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.CornRepellant, 150f, 100f, 10, true),
                new CollectibleSettings(ECollectible.DiseasedCorn, 120f, 100f, 10, true)
			};
            // Same three modules with identical settings as the survival version. A repeated key
            // would throw just as it would there.
            Dictionary<EModule, ModuleSettings> synchroModules = new Dictionary<EModule, ModuleSettings>
			{
				{
					EModule.SyncWithSpinningCleaver,
					new ModuleSettings(200, 0, 0, 100f)
				},
				{
					EModule.SyncQuadBarrier,
					new ModuleSettings(200, 0, 0, 100f)
				},
				{
					EModule.SyncDualSawOnRail,
					new ModuleSettings(200, 0, 0, 100f)
				}
			};
            // Passes null post effects and the synchro map, like the survival version.
            return new ExperimentConstants(chunkConstants, useCorn, null, obstacles, collectibles, synchroModules);
        }
        /// <summary>
        /// Mirrors CemeterySurvivalChallenge except for the corn flag and the chunk's fourth
        /// argument (70 instead of 30).
        /// </summary>
        public static ExperimentConstants CemeteryTimeChallenge()
        {
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 70, 0f, 1f, 5)
			};
            // false, where CemeterySurvivalChallenge uses true.
            bool useCorn = false;
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.FlyingBat, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.SpiderWeb, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Pentagram, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Torch, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.ZombieBrokenPipe, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Ghost, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Witch, 120f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.ZombieSpike, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.ZombieHand, 50f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.CurseThrower, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Darkness, 100f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.Barrier, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSaw, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 300f, 100f, 10, 0, true),
				new ObstacleSettings(EObstacle.CemeteryChopper, 250f, 100f, 10, 0, true)
			};
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>
			{
                new CollectibleSettings(ECollectible.Indestructoid, 80f, 100f, -10, true),
                new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.HolyCross, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.Antidote, 80f, 100f, -10, true),
                new CollectibleSettings(ECollectible.Token, 15f, 100f, -10, true),
                new CollectibleSettings(ECollectible.HypnoChicken, 70f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Poison, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Curse, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.FrankenCorn, 150f, 100f, 10, true),
                new CollectibleSettings(ECollectible.Lantern, 150f, 100f, 10, true),
                new CollectibleSettings(ECollectible.FrankenCornCorn, 100f, 100f, 10, true, true)
			};
            // Both the post effects and the module map are null, as in the cemetery survival
            // builder.
            return new ExperimentConstants(chunkConstants, useCorn, null, obstacles, collectibles, null);
        }
        /// <summary>
        /// Mirrors MilitarySurvivalChallenge except for the corn flag and the chunk's fourth
        /// argument (70 instead of 30). Its collectible list and empty module dictionary are again
        /// built inline in the return statement.
        /// </summary>
        public static ExperimentConstants MilitaryTimeChallenge()
        {
            ChunkConstants[] chunkConstants = new ChunkConstants[]
			{
				new ChunkConstants(20f, 6f, 9f, 70, 0f, 1f, 5)
			};
            // false, where MilitarySurvivalChallenge uses true. The empty post-effects array on
            // the next line matches the survival version.
            bool useCorn = false;
            EEffect[] blurPostEffects = new EEffect[0];
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>
			{
				new ObstacleSettings(EObstacle.TripMine, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.SniperCrosshair, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Flamethrower, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.BrokenPipe, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.BootOnAStick, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Drone, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Helicopter, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.GasCloud, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.MilitarySpike, 100f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.CannonWithBombs, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RobotLauncher, 200f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Bombardment, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.RotatingSaw, 150f, 100f, 8, 100, true),
				new ObstacleSettings(EObstacle.RotatingSawOnRail, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.MilitaryChopper, 300f, 100f, 10, 100, true),
				new ObstacleSettings(EObstacle.Barrier, 200f, 100f, 10, 100, true)
			};
            // The same twelve military collectibles as the survival builder, ending with the same
            // empty module dictionary rather than null.
            return new ExperimentConstants(chunkConstants, useCorn, blurPostEffects, obstacles, new List<CollectibleSettings>
			{
				new CollectibleSettings(ECollectible.Indestructoid, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.CornMagnet, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedUp, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.SpeedDown, 150f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Nuke, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Decoy, 200f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Adrenaline, 200f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Bunker, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.MysteryMilitary, 100f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Token, 5f, 100f, -10, true),
				new CollectibleSettings(ECollectible.Antidote, 50f, 100f, -10, true),
				new CollectibleSettings(ECollectible.DrillSergeant, 70f, 100f, 10, true)
			}, new Dictionary<EModule, ModuleSettings>());
        }
    }
}
