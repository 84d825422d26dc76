/*
 * Builds the fixed settings for several campaign levels (trial tutorials, demos and three
 * challenges) and registers a description entry for each trial and demo experiment. Most builders
 * fill an ExperimentConstants from an array of ChunkConstants, a gravity flag, an effects array,
 * one obstacle list and one collectible list. The first two tutorials instead return an
 * IChunkConfigProducer built from an ordered array of FixedChunkData, where each chunk carries its
 * own obstacles, collectibles and modules. The builders use no shared fields: each assembles its
 * values locally and returns them.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Modules;
using Jalnonor.Games.Motions.DataTypes;


namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// Builds a challenge with a single chunk type, seventeen obstacles and thirteen
        /// collectibles. Every obstacle entry repeats 100, 10, 100 after its first number and ends
        /// with true, so only the first number varies between entries, from 100 up to 300 for
        /// RotatingSawOnRail.
        /// </summary>
        public static ExperimentConstants PhysicsTimeChallenge()
        {
            // There is only one entry, so every chunk is built from the same ChunkConstants.
            // AquariumTimeChallenge uses the same values except for 24 in place of 20 as the first
            // argument.
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(20, 6, 9, 70, 0, 1, 5)
            };

            // Every builder in this file passes false here.
            bool addGravity = false;

            // An empty array is passed here, whereas the aquarium, TrialTutorial3 and military
            // builders pass null in this position.
            EEffect[] effects = { };

            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings( EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.RotatingSawInTheAir, 150, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.RotatingSawOnRail, 300, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.PhysicsSpike, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.AnimatedBarrier, 200, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Singularity, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.RadioactiveCloud, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.QuantumBeamGun, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.TargetingLaser, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.TeslaCoil, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.SwitchedQuantumBeamGun, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.SwitchedTargetingLaser, 200, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.SwitchedTeslaCoil, 200, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Drone, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Wormhole, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.AntigravityField, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.EnhancedGravityField, 100, 100, 10, 100, true)
            };

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>
            {
                new CollectibleSettings(ECollectible.Indestructoid, 80, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 150, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 150, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.RandomCollectible, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.DebugMode, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.EMP, 150, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Dematerializer, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SlowMo, 120, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Clone, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Token, 10, 100, -10, true, false),
                new CollectibleSettings(ECollectible.ShrinkRay, 120, 100, 10, true, false)
            };

            // DebugMode and ShrinkRay are the only collectibles above with 10 rather than -10 as
            // their third argument, and none sets its final flag to true. The five-argument
            // ExperimentConstants constructor is used, so no modules are given.
            return new ExperimentConstants(chunkTypes, addGravity, effects, obstaclesSettings, collectibleSettings); 
        }




        /// <summary>
        /// Builds the aquarium time challenge from one chunk type, the obstacle list returned by
        /// AllAquariumObstacles, and thirteen collectibles. AquariumSurvivalDemo calls the same
        /// helper, so edits to that list change both levels.
        /// </summary>
        public static ExperimentConstants AquariumTimeChallenge()
        {
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(24, 6, 9, 70, 0, 1, 5)
            };



            bool addGravity = false;


            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = AllAquariumObstacles();

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // Entries are appended one by one in the order listed. This list has three entries
            // that AquariumSurvivalDemo leaves out (BubbledAntidote, BubbledToken and
            // BubbledDeathFinger), and it uses 150 instead of 100 as the first number for both
            // speed pickups.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 60, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 150, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 150, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledAntidote, 30, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledToken, 10, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledDeathFinger, 150, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 120, 100, -10, true, false));
            // From this entry on, the third argument is 10 instead of -10, and
            // AquariumSurvivalDemo keeps the same split.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10, true, false));
            // BubbledCornCorn is the only entry here whose last flag is true.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, 10, true, true));

            // Null is passed for effects here, not an empty array.
            return new ExperimentConstants(chunkTypes, addGravity, null, obstaclesSettings, collectibleSettings);
        }



        

        /// <summary>
        /// Builds a challenge from three chunk types, six obstacles, four collectibles and one
        /// module. It is the only ExperimentConstants builder here that passes a module dictionary,
        /// which it does through the six-argument constructor.
        /// </summary>
        public static ExperimentConstants GreuceanuChallengeConstants()
        {

            // The three entries are identical. They are the only chunk types in this file with a
            // fractional fifth argument, 0.1f.
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(14, 6, 9, 25, 0.1f, 1, 5),
                new ChunkConstants(14, 6, 9, 25, 0.1f, 1, 5),
                new ChunkConstants(14, 6, 9, 25, 0.1f, 1, 5)
            };

            bool addGravity = false;

            // The effects array stays empty. In the obstacle list below, Freezer's first number is
            // 700, seven times that of most entries; Forks passes 8 instead of 10 as its third
            // number, and SpinningMeatChopper passes 0 instead of 100 as its fourth.
            EEffect[] effects = { };

            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings( EObstacle.RotatingSaw, 150, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.CowMeat, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Freezer, 700, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Forks, 150, 100, 8, 100, true),
                new ObstacleSettings( EObstacle.SpinningMeatChopper, 100, 100, 10, 0, true)
            };

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>
            {
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Booze, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Sausage, 100, 100, -10, true, false)
            };

            // The dictionary holds a single module keyed by EModule.GreuceanuHorizontal.
            // Dictionary.Add throws ArgumentException on a repeated key, so each module can be
            // added only once.
            Dictionary<EModule, ModuleSettings> modules = new Dictionary<EModule, ModuleSettings>();
            // This is the same ModuleSettings argument set (0, 0, 0, 100) that the trial gauntlet
            // modules use.
            modules.Add(EModule.GreuceanuHorizontal, new ModuleSettings(0,0,0, 100));

            return new ExperimentConstants(chunkTypes, addGravity, effects, obstaclesSettings, collectibleSettings, modules);
        }




        /// <summary>
        /// Registers one description per trial tutorial and demo experiment through AddDescription.
        /// Each call passes the experiment, three numbers, a ClipDescription named by a string, and
        /// a goal. The first number equals the count given to CountObjective (3 and 30) and is 0
        /// wherever SurviveGoal is used. The third number is larger than the second in every call.
        /// </summary>
        private static void CreateTrialDescriptions()
        {
            // The first two tutorials both use SurviveGoal and differ only in their numbers and
            // clip name.
            AddDescription(EExperiment.TrialTutorial1,        0, 30, 60, 
                new ClipDescription("tutorial1"),
                ClipDescription.SurviveGoal);

            AddDescription(EExperiment.TrialTutorial2,        0, 100, 250,
                new ClipDescription("tutorial2"),
                ClipDescription.SurviveGoal);

            // Only TrialTutorial3 and Demo3 use CountObjective. Its count, 3 here, is repeated as
            // the first number of the AddDescription call.
            AddDescription(EExperiment.TrialTutorial3, 3, 375, 750,
                new ClipDescription("butchery_oktober"),
                ClipDescription.CountObjective("SausageMotion", 3));

            // Demo1 and Demo2 pass the same numbers, 0, 500 and 1000, and differ only in their
            // clip name.
            AddDescription(EExperiment.Demo1, 0, 500, 1000,
                new ClipDescription("AquariumWarmUp"),
                ClipDescription.SurviveGoal);

            AddDescription(EExperiment.Demo2, 0, 500, 1000,
                new ClipDescription("military_corrupted"),
                ClipDescription.SurviveGoal);

            // Demo3 passes the same third number, 1000, as the other demos, but its second number,
            // 700, is higher than theirs, and its first number matches its CountObjective count of
            // 30.
            AddDescription(EExperiment.Demo3,           30, 700, 1000,
                new ClipDescription("trial6"),
                ClipDescription.CountObjective("PopcornMotion", 30));
        }

        /// <summary>
        /// Returns a fixed producer of two chunks instead of an ExperimentConstants. The first
        /// chunk has no obstacles, collectibles or modules, and zeros in its first three
        /// ChunkConstants arguments. The second chunk adds Saw, FanInTheAir and Spike through the
        /// five-argument ObstacleSettings constructor, without the trailing flag that the challenge
        /// builders pass.
        /// </summary>
        public static IChunkConfigProducer TrialTutorial1Constants()
        {
            // Empty lists and dictionaries are passed rather than null, so each FixedChunkData
            // receives a collection in every slot.
            return new FixedParamsChunkConfigProducer(new FixedParamsICCPSettings(new[]
            {
                new FixedChunkData(
                    new ChunkConstants(0, 0, 0, 6, 0, 1, 4),
                    new List<ObstacleSettings>(),
                    new List<CollectibleSettings>(),
                    new SerializableDictionary<EModule, ModuleSettings>()),

                new FixedChunkData(
                    new ChunkConstants(10, 0, 0, 7, 0, 1, 4),
                    new List<ObstacleSettings>
                    {
                        new ObstacleSettings( EObstacle.Saw, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.FanInTheAir, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.Spike, 100, 100, 10, 0),
                    },
                    new List<CollectibleSettings>(),
                    new SerializableDictionary<EModule, ModuleSettings>()),
            }));
        }

        /// <summary>
        /// Builds four fixed chunks in two pairs: a chunk with an Indestructoid gauntlet module
        /// followed by an obstacle chunk, then the same pattern for CornMagnet. In each pair, the
        /// first chunk's collectible matches its module's pickup and has its last flag true, while
        /// the second chunk's copy has the flag false.
        /// </summary>
        public static IChunkConfigProducer TrialTutorial2Constants()
        {
            // Chunks one and three pass 1 in the fifth ChunkConstants position, and chunks two and
            // four pass 0. Chunk three is the only one without obstacles. Chunks one, two and four
            // share the same four obstacles, with Barrier at 25 as its first number.
            var constants = new[]
            {
                new FixedChunkData
                (
                    new ChunkConstants(10, 0, 0, 1, 1, 1, 5),
                    new List<ObstacleSettings>
                    {
                        new ObstacleSettings( EObstacle.Saw, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.FanInTheAir, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.Spike, 100, 100, 10, 0),
                        new ObstacleSettings( EObstacle.Barrier, 25, 100, 10, 0),
                    },
                    new List<CollectibleSettings>
                    {
                        new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, true),
                    },
                    new SerializableDictionary<EModule, ModuleSettings>
                    {
                        { EModule.TrialIndestructoidGauntlet, new ModuleSettings(0,0,0, 100) },
                    }
                ),
                new FixedChunkData
                (
                    new ChunkConstants(10, 0, 5, 8, 0, 1, 5),
                    new List<ObstacleSettings>
                    {
                        new ObstacleSettings( EObstacle.Saw, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.FanInTheAir, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.Spike, 100, 100, 10, 0),
                        new ObstacleSettings( EObstacle.Barrier, 25, 100, 10, 0),
                    },
                    new List<CollectibleSettings>
                    {
                         new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false)
                    },
                    new SerializableDictionary<EModule, ModuleSettings>()
                ),
                new FixedChunkData
                (
                    new ChunkConstants(0, 0, 0, 5, 1, 1, 5),
                    new List<ObstacleSettings>(),
                    new List<CollectibleSettings>
                    {
                        new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, true)
                    },
                    new SerializableDictionary<EModule, ModuleSettings>
                    {
                        { EModule.TrialCornMagnetGauntlet, new ModuleSettings(0,0,0, 100) },
                    }
                ),
                new FixedChunkData
                (
                    new ChunkConstants(10, 0, 5, 8, 0, 1, 5),
                    new List<ObstacleSettings>
                    {
                        new ObstacleSettings( EObstacle.Saw, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.FanInTheAir, 100, 100, 10, 100),
                        new ObstacleSettings( EObstacle.Spike, 100, 100, 10, 0),
                        new ObstacleSettings( EObstacle.Barrier, 25, 100, 10, 0),
                    },
                    new List<CollectibleSettings>
                    {
                        new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false)
                    },
                    new SerializableDictionary<EModule, ModuleSettings>()
                ),
            };

            // The array is passed as is, so reordering its elements reorders the FixedChunkData
            // the producer receives and can separate a gauntlet chunk from the chunk that follows
            // it.
            return new FixedParamsChunkConfigProducer(new FixedParamsICCPSettings(constants));
        }

        /// <summary>
        /// Builds the third tutorial as an ordinary ExperimentConstants from three identical chunk
        /// types, five obstacles and four collectibles, passing null for effects as the aquarium
        /// and military builders do.
        /// </summary>
        public static ExperimentConstants TrialTutorial3Constants()
        {
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(8, 7, 5, 8, 0, 1, 5),
                new ChunkConstants(8, 7, 5, 8, 0, 1, 5),
                new ChunkConstants(8, 7, 5, 8, 0, 1, 5)
            };

            // In the obstacle list below, the two rotating saws pass 0 as their last number, while
            // Forks, SpinningMeatChopper and Barrier pass 100.
            bool addGravity = false;

            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings( EObstacle.RotatingSaw, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.RotatingSawOnRail, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.Forks, 100, 100, 10, 100),
                new ObstacleSettings( EObstacle.SpinningMeatChopper, 100, 100, 10, 100),
                new ObstacleSettings( EObstacle.Barrier, 25, 100, 10, 100),
            };

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // The two speed pickups use 10 as their first number, well below CornMagnet's 50 and
            // Sausage's 100.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 10, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 10, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 50, 100, -10, true, false));
            // Sausage is the only collectible here with 10 rather than -10 as its third argument.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Sausage, 100, 100, 10, true, false));

            return new ExperimentConstants(chunkTypes, addGravity, null, obstaclesSettings, collectibleSettings);
        }





        /// <summary>
        /// Builds the aquarium survival demo from three chunk types whose first argument rises 7,
        /// 9, 10 and whose fourth goes 8, 12, 12. Its obstacles come from AllAquariumObstacles, the
        /// same helper AquariumTimeChallenge uses.
        /// </summary>
        public static ExperimentConstants AquariumSurvivalDemo()
        {
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(7, 5, 8, 8, 0, 1, 5),
                new ChunkConstants(9, 5, 8, 12, 0, 1, 5),
                new ChunkConstants(10, 5, 8, 12, 0, 1, 5)
            };



            bool addGravity = false;


            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = AllAquariumObstacles();

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // These ten collectibles repeat AquariumTimeChallenge's entries with the same numbers,
            // except that both speed pickups use 100 instead of 150 and BubbledAntidote,
            // BubbledToken and BubbledDeathFinger are left out.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 60, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 120, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10, true, false));
            // As in the time challenge, BubbledCornCorn is the only entry with its last flag set
            // to true.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, 10, true, true));

            return new ExperimentConstants(chunkTypes, addGravity, null, obstaclesSettings, collectibleSettings);
        }


        /// <summary>
        /// Builds the military demo from three chunk types that differ only in their fourth
        /// argument (10, 12, 13), thirteen obstacles and four collectibles, passing null for
        /// effects.
        /// </summary>
        public static ExperimentConstants MilitaryDestructionDemo()
        {
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(10, 4, 10, 10, 0, 1, 5),
                new ChunkConstants(10, 4, 10, 12, 0, 1, 5),
                new ChunkConstants(10, 4, 10, 13, 0, 1, 5)
            };

            // In the obstacle list below, every entry ends with true. MilitaryChopper (220),
            // RotatingSawOnRail (200), and TripMine and RotatingSaw (120 each) have the largest
            // first numbers, and RotatingSaw alone passes 8 as its third number.
            bool addGravity = false;

            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings( EObstacle.TripMine, 120, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.SniperCrosshair, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Bombardment, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.MilitarySpike, 100, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.RotatingSawOnRail, 200, 100, 10, 100, true),
                new ObstacleSettings( EObstacle.RotatingSaw, 120, 100, 8, 100, true),
                new ObstacleSettings( EObstacle.MilitaryChopper, 220, 100, 10, 100, true)
            };

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // All four collectibles share the same arguments, so only their type differs.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Bunker, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.MysteryMilitary, 100, 100, -10, true, false));

            return new ExperimentConstants(chunkTypes, addGravity, null, obstaclesSettings, collectibleSettings);
        }

        
        /// <summary>
        /// Builds the popcorn demo from three chunk types whose first argument rises 7, 9, 10 and
        /// whose fourth rises 12, 13, 14, along with sixteen obstacles and fourteen collectibles,
        /// passing an empty effects array.
        /// </summary>
        public static ExperimentConstants PopcornLoveDemo()
        {
            // C# allows the trailing comma after the last entry, and it adds no element.
            ChunkConstants[] chunkTypes =
            {
                new ChunkConstants(7, 6, 6, 12, 0, 1, 5),
                new ChunkConstants(9, 6, 6, 13, 0, 1, 5),
                new ChunkConstants(10, 6, 6, 14, 0, 1, 5),

            };

            bool addGravity = false;

            // Every obstacle below uses the five-argument constructor with 0 as its last number.
            // Torch has the largest first number, 550, and Ghost, ZombieSpike and ZombieHand the
            // smallest, 50.
            EEffect[] effects = { };


            // obstacles generated
            List<ObstacleSettings> obstaclesSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings( EObstacle.FlyingBat, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.SpiderWeb, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.Pentagram, 200, 100, 10, 0),
                new ObstacleSettings( EObstacle.Torch, 550, 100, 10, 0),
                new ObstacleSettings( EObstacle.ZombieBrokenPipe, 300, 100, 10, 0),
                new ObstacleSettings( EObstacle.Ghost, 50, 100, 10, 0),
                new ObstacleSettings( EObstacle.Witch, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.Barrier, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.ZombieSpike, 50, 100, 10, 0),
                new ObstacleSettings( EObstacle.ZombieHand, 50, 100, 10, 0),
                new ObstacleSettings( EObstacle.CurseThrower, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.Darkness, 100, 100, 10, 0),
                new ObstacleSettings( EObstacle.RotatingSaw, 200, 100, 10, 0),
                new ObstacleSettings( EObstacle.RotatingSawInTheAir, 150, 100, 10, 0),
                new ObstacleSettings( EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                new ObstacleSettings( EObstacle.CemeteryChopper, 200, 100, 10, 0)
            };

            // Collectibles generated
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>
            {
                new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HolyCross, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HypnoChicken, 70, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Poison, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Curse, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCorn, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Lantern, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCornCorn, 100, 100, 10, true, true),
                new CollectibleSettings(ECollectible.Token, 15, 100, -10, true, false)
            };

            // FrankenCornCorn is the only collectible above with its last flag set to true, and
            // Token has the smallest first number, 15. Here the third argument alternates between
            // -10 and 10 from entry to entry instead of switching once partway down the list.
            return new ExperimentConstants(chunkTypes, addGravity, effects, obstaclesSettings, collectibleSettings);
        }
    }
}
