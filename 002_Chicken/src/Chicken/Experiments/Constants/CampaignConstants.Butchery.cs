/*
 * Builds the parameter sets for a group of campaign experiments, one static factory method per
 * experiment. Most methods fill an array of ChunkConstants plus lists of ObstacleSettings and
 * CollectibleSettings, then hand them with an effects array and a module dictionary to the
 * ExperimentConstants constructor. WallPainter instead wraps each chunk's constants and lists in a
 * FixedChunkData and returns a FixedParamsICCPSettings. CreateHatcheryDescriptions registers
 * bronze, silver and gold thresholds, a name and an objective display for several experiments
 * through AddDescription. Each call builds new collections, so two returned objects never share a
 * list, array or dictionary.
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
        #region Initialization

        /// <summary>
        /// Three chunks, each built with the six-argument ChunkConstants form and the same trailing
        /// 0 and 0.5f. Two of the four obstacle entries end in true and two in false. It passes an
        /// empty effects array and an empty module dictionary rather than leaving them out, so this
        /// experiment gets no effects and no module entries whatever defaults the constructor has.
        /// </summary>
        public static ExperimentConstants OktoberFest()
        {
            // Array order is the order in which ExperimentConstants receives the chunks, so
            // reordering entries reorders the run. The ChunkConstants constructor accepts four to
            // seven arguments across this file, which means the later parameters have defaults or
            // overloads.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(15, 10, 8, 10, 0, 0.5f),
                new ChunkConstants(12, 10, 5, 15, 0, 0.5f),
                new ChunkConstants(10, 7, 5, 15, 0, 0.5f)
            };

            // ObstacleSettings is constructed here with six arguments. Elsewhere in the file it
            // also takes four or five, so the trailing values must have defaults or overloads.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 50, 100, 10, 0, false),
                new ObstacleSettings(EObstacle.Forks, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 50, 100, 10, 100, false)
            };

            // Antidote has the smallest first argument here (10). Sausage and Booze are the only
            // entries whose last argument is positive, 10 against -10 for the rest.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.SpeedUp, 25, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 25, 100, -10),
                new CollectibleSettings(ECollectible.CornMagnet, 25, 100, -10),
                new CollectibleSettings(ECollectible.Sausage, 100, 100, 10),
                new CollectibleSettings(ECollectible.Booze, 25, 10, 10),
                new CollectibleSettings(ECollectible.Antidote, 10, 100, -10),
            };

            // Named arguments tie each collection to its parameter, so the order of the arguments
            // can change without swapping values.
            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>());

            return constants;
        }

        /// <summary>
        /// The only factory in this file that passes EEffect.DiseasedCorn in its effects array. Its
        /// four chunks use the four-argument ChunkConstants form, with the fourth value 10 in the
        /// first chunk and 12 in the other three.
        /// </summary>
        public static ExperimentConstants SurviveBadCrop()
        {
            // Only the fourth argument changes between chunks. It goes from 10 in the first chunk
            // to 12 in the last three.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(9, 6, 5, 10),
                new ChunkConstants(9, 6, 5, 12),
                new ChunkConstants(9, 6, 5, 12),
                new ChunkConstants(9, 6, 5, 12),
            };

            // Four entries end in true and three in false. Barrier, Butcher and
            // SpinningMeatChopper are the ones marked false.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.Forks, 50, 100, 10, 0,  true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0,  true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 80, 100, 10, 0,  true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 80, 100, 10, 0,  true),
                new ObstacleSettings(EObstacle.Barrier, 75, 100, 10, 0,  false),
                new ObstacleSettings(EObstacle.Butcher, 50, 100, 10, 0,  false),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 50, 100, 10, 0,  false),
            };

            // CornRepellant and CornMagnet both appear with a first argument of 100, while SpeedUp
            // and SpeedDown use 15.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.SpeedUp, 15, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 15, 100, -10),
                new CollectibleSettings(ECollectible.CornRepellant, 100, 100, -10),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10),
                new CollectibleSettings(ECollectible.Booze, 50, 10, 10),
                new CollectibleSettings(ECollectible.Sausage, 50, 100, 10),
            };

            // The effects array holds one entry. The module dictionary is empty, so this
            // experiment brings in no module settings.
            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { EEffect.DiseasedCorn },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>()
            );

            return constants;
        }

        /// <summary>
        /// The only factory here with a GreuceanuHorizontal module entry. All three chunks are
        /// identical five-argument ChunkConstants with 0.1f as the fifth value. The obstacle list
        /// has just three entries.
        /// </summary>
        public static ExperimentConstants GreuceanuConstants()
        {
            // Three identical chunks. Changing one value means editing every row to keep them
            // alike.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(8, 6, 4, 19, 0.1f),
                new ChunkConstants(8, 6, 4, 19, 0.1f),
                new ChunkConstants(8, 6, 4, 19, 0.1f)
            };

            // Freezer's first argument is 400, four times the 100 used by both saw entries. Every
            // entry passes 100 as its fifth value and true as its last.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Freezer, 400, 100, 10, 100, true),
            };

            // DiseasedCorn appears here as a collectible with first argument 60, not as an effect.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10),
                new CollectibleSettings(ECollectible.CornRepellant, 100, 100, 10),
                new CollectibleSettings(ECollectible.DiseasedCorn, 60, 100, 10),
            };

            // A collection initializer on Dictionary calls Add for each pair, so a repeated
            // EModule key would throw ArgumentException when this method runs. The ModuleSettings
            // values are all zero.
            var moduleSettings = new Dictionary<EModule, ModuleSettings>()
            {
                {EModule.GreuceanuHorizontal,new ModuleSettings(0,0,0)}
            };

            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: moduleSettings);


            return constants;
        }

        /// <summary>
        /// Five four-argument chunks whose first value goes 8, 8, 9, 9, 10. Ten obstacle kinds and
        /// ten collectible kinds are enabled. CowMeat has the largest first argument (1000) and
        /// Freezer the smallest (40).
        /// </summary>
        public static ExperimentConstants GatherPowerUps()
        {
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(8, 5, 5, 10),
                new ChunkConstants(8, 5, 5, 10),
                new ChunkConstants(9, 5, 5, 10),
                new ChunkConstants(9, 5, 5, 10),
                new ChunkConstants(10, 5, 5, 10)
            };

            // Every entry uses the six-argument form with 100, 10, 100 and true after the first
            // value. Only the first argument tells the obstacles apart.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.CowMeat, 1000, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Forks, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Butcher, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BucketOfOrgans, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Freezer, 40, 100, 10, 100, true),
            };

            // Antidote alone uses 50 as its first argument. The last argument is 10 for Booze,
            // Sausage, DiseasedCorn and CornRepellant, and -10 for the rest.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10),
                new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10),
                new CollectibleSettings(ECollectible.Booze, 100, 100, 10),
                new CollectibleSettings(ECollectible.DeflectionShield, 100, 100, -10),
                new CollectibleSettings(ECollectible.Sausage, 100, 100, 10),
                new CollectibleSettings(ECollectible.DiseasedCorn, 100, 100, 10),
                new CollectibleSettings(ECollectible.CornRepellant, 100, 100, 10),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10),
            };

            // The effects and moduleSettings arguments are left out, so the ExperimentConstants
            // constructor's defaults fill them. Any change to those defaults changes this
            // experiment.
            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles
            );

            return constants;
        }

        /// <summary>
        /// Returns a FixedParamsICCPSettings made of three FixedChunkData. Unlike the
        /// ExperimentConstants factories, each chunk carries its own obstacle, collectible and
        /// module settings. The chunks differ only in their obstacle lists, and in which
        /// collectible list instance they hold.
        /// </summary>
        public static FixedParamsICCPSettings WallPainter()
        {
            // Base obstacle list given directly to the first chunk and copied for the other two.
            // Four entries use the four-argument ObstacleSettings form and the two with a fifth
            // value (100) are Forks and BucketOfOrgans.
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 700, 100, 5),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 8),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 150, 100, 8),
                new ObstacleSettings(EObstacle.CowMeat, 70, 100, 10),
                new ObstacleSettings(EObstacle.Forks, 100, 100, 8, 100),
                new ObstacleSettings(EObstacle.BucketOfOrgans, 70, 100, 10, 100)
            };



            // The first two chunks receive this same list instance. The third gets a copy.
            List<CollectibleSettings> _customCollectibles =
                new List<CollectibleSettings>()
                {
                    new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10),
                    new CollectibleSettings(ECollectible.SpeedDown, 50, 100, -10),
                    new CollectibleSettings(ECollectible.CornMagnet, 80, 100, -10),
                    new CollectibleSettings(ECollectible.CornRepellant, 50, 100, 10),
                    new CollectibleSettings(ECollectible.Booze, 70, 100, 10),
                };

            // An empty SerializableDictionary, used here rather than the Dictionary type the other
            // factories pass. The same instance goes to all three chunks.
            var moduleSettings = new SerializableDictionary<EModule, ModuleSettings>()
            {

            };

            // Each chunk uses the same named ChunkConstants values: minCollectibleYOffset 10,
            // maxCollectibleYOffset 5, maxObstacleYOffset 8, nrOfPieces 8. Chunks two and three
            // copy the base obstacle list with new List and then add a RotatingSawOnRail entry
            // through the collection initializer. That Add goes into the copy, so the first chunk
            // keeps the six base entries and the others have seven. Their only difference is the
            // rail saw's first argument, 150 in chunk two and 100 in chunk three. Because the
            // first two chunks share one collectible list and all three share one module
            // dictionary, adding to either later shows up in every chunk holding it.
            var constants = new FixedParamsICCPSettings(fixedChunkData: new[]
            {
                new FixedChunkData(new ChunkConstants(
                        minCollectibleYOffset: 10,
                        maxCollectibleYOffset: 5,
                        maxObstacleYOffset: 8,
                        nrOfPieces: 8),
                    obstacleSettings: obstacleSettings,
                    collectibleSettings: _customCollectibles,
                    moduleSettings),

                new FixedChunkData(
                    new ChunkConstants(
                        minCollectibleYOffset: 10,
                        maxCollectibleYOffset: 5,
                        maxObstacleYOffset: 8,
                        nrOfPieces: 8),
                    obstacleSettings: new List<ObstacleSettings>(obstacleSettings)
                    {
                        new ObstacleSettings(EObstacle.RotatingSawOnRail, 150, 100, 15, 100, false),
                    },
                    collectibleSettings: _customCollectibles,
                    moduleSettings),

                new FixedChunkData(
                    new ChunkConstants(
                        minCollectibleYOffset: 10,
                        maxCollectibleYOffset: 5,
                        maxObstacleYOffset: 8,
                        nrOfPieces: 8),
                    obstacleSettings: new List<ObstacleSettings>(obstacleSettings)
                    {
                        new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 15, 100, false),
                    },
                    collectibleSettings: new List<CollectibleSettings>(_customCollectibles),
                    moduleSettings)
            }, effects: new EEffect[] { }, isEndless: false);


            return constants;
        }


        /// <summary>
        /// Four four-argument chunks with first values 8, 8, 9, 9. Token is enabled as a
        /// collectible with the largest first argument in its list.
        /// </summary>
        public static ExperimentConstants ButcheryCollectTokens()
        {
            // The second and third arguments are 6 and 8 in every chunk. Only the first value
            // rises.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(8, 6, 8, 12),
                new ChunkConstants(8, 6, 8, 12),
                new ChunkConstants(9, 6, 8, 12),
                new ChunkConstants(9, 6, 8, 12)
            };

            // CowMeat is the only entry with 50 as its fifth value. All others use 100.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Butcher, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.CowMeat, 100, 100, 10, 50, true),
                new ObstacleSettings(EObstacle.Freezer, 75, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BucketOfOrgans, 75, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 100, 100, 10, 100, true)
            };

            // Token uses 200 as its first argument and -5 as its last, where the other negative
            // entries use -10.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50, 100, -10),
                new CollectibleSettings(ECollectible.SpeedUp, 75, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 75, 100, -10),
                new CollectibleSettings(ECollectible.Token, 200, 100, -5),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10),
                new CollectibleSettings(ECollectible.CornMagnet, 50, 100, -10),
                new CollectibleSettings(ECollectible.Booze, 100, 100, 10),
                new CollectibleSettings(ECollectible.Sausage, 100, 100, 10),
                new CollectibleSettings(ECollectible.DiseasedCorn, 100, 100, 10),
            };

            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>()
            );

            return constants;
        }

        /// <summary>
        /// Five six-argument chunks whose first three values climb from 8 to 10 together. The
        /// fourth stays 17, the fifth is 0.0f throughout and the sixth falls 0.8f, 0.5f, 0.4f,
        /// 0.4f, 0.4f.
        /// </summary>
        public static ExperimentConstants ButcheryTimeAttack()
        {
            // The last two rows repeat the third row, so the values settle from the third chunk
            // onward.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(8,8, 8,17, 0.0f, 0.8f),
                new ChunkConstants(9,9, 9,17, 0.0f, 0.5f),
                new ChunkConstants(10,10, 10, 17, 0.0f, 0.4f),
                new ChunkConstants(10,10, 10, 17, 0.0f, 0.4f),
                new ChunkConstants(10,10, 10, 17, 0.0f, 0.4f)
            };


            // Nine obstacle kinds, every one with first argument 100 and final flag true. They
            // differ in the fourth value (8, 10 or 12) and the fifth (0 for RotatingSaw and
            // CowMeat, 100 for the rest).
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 8, 0, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Butcher, 100, 100, 12, 100, true),
                new ObstacleSettings(EObstacle.CowMeat, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.Freezer, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Forks, 100, 100, 8, 100, true),
                new ObstacleSettings(EObstacle.BucketOfOrgans, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 100, 100, 10, 100, true)
            };

            // DiseasedCorn's last argument is 15, above the 10 used by the other positive entries.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 30, 100, -10),
                new CollectibleSettings(ECollectible.CornMagnet, 30, 100, -10),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10),
                new CollectibleSettings(ECollectible.Sausage, 100, 100, 10),
                new CollectibleSettings(ECollectible.Booze, 100, 100, 10),
                new CollectibleSettings(ECollectible.CornRepellant, 100, 100, 10),
                new CollectibleSettings(ECollectible.DiseasedCorn, 50, 100, 15),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10),
            };

            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>()
            );

            return constants;
        }

        /// <summary>
        /// Uses the Saw, SawInTheAir, SawOnRail and AnimatedBarrier obstacle kinds rather than the
        /// Rotating variants the other butchery factories use. Bandage is the only collectible. The
        /// effects array lists SpeedDown and SpeedUp, and four sync modules each get
        /// ModuleSettings(100, 0, 0).
        /// </summary>
        public static ExperimentConstants SuperMeatChicken()
        {
            // The first chunk's first value is 25 and the next two use 19. The last two values are
            // 0.3f and 0f in every row.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(25, 10, 5, 12, 0.3f,0f),
                new ChunkConstants(19, 10, 7, 12, 0.3f,0f),
                new ChunkConstants(19, 10, 7, 12, 0.3f,0f),
            };


            // Saw and SawInTheAir end in true, and AnimatedBarrier and SawOnRail in false. Every
            // fifth value is 0.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.Saw, 300, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.AnimatedBarrier, 100, 100, 15, 0, false),
                new ObstacleSettings(EObstacle.SawInTheAir, 150, 100, 10, 0, true),

                new ObstacleSettings(EObstacle.SawOnRail, 300, 100, 15, 0, false),
            };

            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Bandage, 100, 100, -10),
            };


            // The module dictionary is filled inline. The effects array holds two values, and
            // their order is the order ExperimentConstants receives.
            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { EEffect.SpeedDown, EEffect.SpeedUp },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>()
                {
                    {EModule.SawOnRailsSyncOblique, new ModuleSettings(100, 0, 0)},
                    {EModule.SawOnRailsSyncVertical, new ModuleSettings(100, 0, 0)},
                    {EModule.BarrierSawsSyncOblique,new ModuleSettings(100, 0, 0)},
                    {EModule.BarrierSawsSyncVertical,new ModuleSettings(100, 0, 0)},
                }
            );

            return constants;
        }

        /// <summary>
        /// A single chunk whose fourth value is 30, the largest fourth value in this file. Ten
        /// obstacle kinds and eight collectible kinds are enabled, with Token's first argument at
        /// 5.
        /// </summary>
        public static ExperimentConstants ButcheryExtraCareful()
        {
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(14, 7, 7, 30)
            };

            // All entries use the four-argument form except Forks, which adds a fifth value of
            // 100. Freezer's first argument is 50 against 100 for the rest.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10),
                new ObstacleSettings(EObstacle.Butcher, 100, 100, 10),
                new ObstacleSettings(EObstacle.CowMeat, 100, 100, 10),
                new ObstacleSettings(EObstacle.Freezer, 50, 100, 10),
                new ObstacleSettings(EObstacle.Forks, 100, 100, 10, 100),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 100, 100, 10),
                new ObstacleSettings(EObstacle.BucketOfOrgans, 100, 100, 10),
            };

            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10),
                new CollectibleSettings(ECollectible.Sausage, 100, 100, 10),
                new CollectibleSettings(ECollectible.Booze, 100, 100, 10),
                new CollectibleSettings(ECollectible.CornRepellant, 100, 100, 10),
                new CollectibleSettings(ECollectible.DiseasedCorn, 100, 100, 10),
                new CollectibleSettings(ECollectible.Token, 5, 100, -10),
            };

            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: false,
                effects: new EEffect[] { },
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>()
            );

            return constants;
        }

        /// <summary>
        /// The only factory here that passes isEndless: true. Its ten chunks raise the first value
        /// from 8 to 20 while every row keeps 0.1f as the fifth argument. Effects are left to the
        /// constructor default, and three sync modules are each set to ModuleSettings(200, 0, 0).
        /// </summary>
        public static ExperimentConstants ButcheryHopeless()
        {
            // Ten chunks, listed in order. The fourth value steps from 12 to 15 at the fifth
            // chunk, and the last chunk raises its third value from 6 to 9.
            ChunkConstants[] chunkConstants = new ChunkConstants[]
            {
                new ChunkConstants(8, 7, 7, 12, 0.1f),
                new ChunkConstants(9, 7, 7, 12, 0.1f),
                new ChunkConstants(10, 7, 7, 12, 0.1f),
                new ChunkConstants(10, 8, 6, 12, 0.1f),
                new ChunkConstants(12, 8, 6, 15, 0.1f),
                new ChunkConstants(14, 8, 6, 15, 0.1f),
                new ChunkConstants(15, 9, 6, 15, 0.1f),
                new ChunkConstants(15, 9, 6, 15, 0.1f),
                new ChunkConstants(18, 9, 6, 15, 0.1f),
                new ChunkConstants(20, 9, 9, 15, 0.1f),
            };

            // RotatingSaw uses 200 and a fourth value of 8. Freezer and SpinningMeatChopper use
            // 150, and Forks drops to 50 with an extra fifth value of 100.
            List<ObstacleSettings> _customObstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.RotatingSaw, 200, 100, 8),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10),
                new ObstacleSettings(EObstacle.Butcher, 100, 100, 10),
                new ObstacleSettings(EObstacle.CowMeat, 100, 100, 10),
                new ObstacleSettings(EObstacle.Freezer, 150, 100, 10),
                new ObstacleSettings(EObstacle.Forks, 50, 100, 8, 100),
                new ObstacleSettings(EObstacle.SpinningMeatChopper, 150, 100, 10),
                new ObstacleSettings(EObstacle.BucketOfOrgans, 100, 100, 10),
            };

            // Eleven collectible kinds. Sausage has the largest first argument (200) and
            // Indestructoid the only last argument of -13.
            List<CollectibleSettings> _customCollectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -13),
                new CollectibleSettings(ECollectible.CornMagnet, 150, 100, -10),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10),
                new CollectibleSettings(ECollectible.Sausage, 200, 100, 10),
                new CollectibleSettings(ECollectible.Booze, 100, 100, 10),
                new CollectibleSettings(ECollectible.DeflectionShield, 30, 100, -10),
                new CollectibleSettings(ECollectible.CornRepellant, 100, 100, 10),
                new CollectibleSettings(ECollectible.DiseasedCorn, 100, 100, 10),
                new CollectibleSettings(ECollectible.Token, 10, 100, -10),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10),
            };

            // Effects is omitted, so this constructor call uses the parameter's default. The
            // dictionary initializer would throw on a duplicate EModule key.
            var constants = new ExperimentConstants(
                chunkConstants: chunkConstants,
                isEndless: true,
                customObstacles: _customObstacles,
                customCollectibles: _customCollectibles,
                moduleSettings: new Dictionary<EModule, ModuleSettings>()
                {
                    {EModule.SyncWithSpinningCleaver,new ModuleSettings(200, 0, 0)},
                    {EModule.SyncQuadBarrier, new ModuleSettings(200, 0, 0)},
                    {EModule.SyncDualSawOnRail, new ModuleSettings(200, 0, 0)},
                }
            );


            return constants;
        }

        #endregion

        #region Descriptions

        /// <summary>
        /// Registers display and scoring data for seven experiments by calling AddDescription once
        /// each. Every call passes bronze, silver and gold values, a name string and an objective
        /// built from ClipDescription. The method is private, so it runs only when another part of
        /// this class calls it.
        /// </summary>
        private static void CreateHatcheryDescriptions()
        {
            // The count given to CountObjective (30) matches the bronze value. The same pairing
            // holds for the MultiplierTutorial (500) and LongSurvival (7) calls, so changing one
            // of those bronze values means changing the count too.
            AddDescription(
                experiment: EExperiment.EatLotsOfCorn,
                bronze: 30, silver: 60, gold: 90,
                name: "hatchery_fly",
                objectiveUI: ClipDescription.CountObjective("corn_kernel", 30));


            // Both SurviveGoal objectives pass bronze as -1, where the other calls pass a positive
            // bronze value.
            AddDescription(
                experiment: EExperiment.CanChickenSurviveObstacles,
                bronze: -1, silver: 70, gold: 100,
                name: "hatchery_obstacles",
                objectiveUI: ClipDescription.SurviveGoal);


            AddDescription(
                experiment: EExperiment.CanChickenBePatient,
                bronze: -1, silver: 25, gold: 50,
                name: "hatchery_patience",
                objectiveUI: ClipDescription.SurviveGoal);


            // Here and in the next call the objective is a new ClipDescription built from a string
            // rather than a CountObjective or SurviveGoal.
            AddDescription(
                experiment: EExperiment.InstantPowerups,
                bronze: 5, silver: 150, gold: 250,
                name: "hatchery_powerups",
                objectiveUI: new ClipDescription("hatchery_collectibles_goal"));

            AddDescription(
                experiment: EExperiment.UseExtraHelp,
                bronze: 5, silver: 75, gold: 100,
                name: "hatchery_extrahelp",
                objectiveUI: new ClipDescription("hatchery_extrahelp_goal"));


            // Bronze, silver and gold rise from 500 to 750 to 1500. Bronze equals the count shown
            // by CountObjective.
            AddDescription(
                experiment: EExperiment.MultiplierTutorial,
                bronze: 500, silver: 750, gold: 1500,
                name: "hatchery_multiply",
                objectiveUI: ClipDescription.CountObjective("star_w_glow", 500));


            // Bronze (7) is far below silver (750). It matches the checkpoint count passed to
            // CountObjective, not the spacing of the other two thresholds.
            AddDescription(
                experiment: EExperiment.LongSurvival,
                bronze: 7, silver: 750, gold: 1250,
                name: "hatchery_survive",
                objectiveUI: ClipDescription.CountObjective("checkpoint_flags", 7));
        }

        #endregion


        /// <summary>
        /// Returns one chunk built with the seven-argument ChunkConstants form, the only call in
        /// this file to pass a seventh value (4). The first three values are 0, and every other
        /// collection is passed empty.
        /// </summary>
        public static ExperimentConstants EatLotsOfCorn()
        {
            // Passing new EEffect[0] and empty lists and dictionary, rather than leaving the
            // arguments out, keeps constructor defaults from adding effects, obstacles,
            // collectibles or modules.
            return new ExperimentConstants(
                chunkConstants: new ChunkConstants[]
                {
                    new ChunkConstants(0, 0, 0, 15, 0, 1f,4),
                },
                isEndless: false,
                effects: new EEffect[0],
                customObstacles: new List<ObstacleSettings>(),
                customCollectibles: new List<CollectibleSettings>(),
                moduleSettings: new Dictionary<EModule, ModuleSettings>());
        }
    }
}
