/*
 * Builds the level configurations for a set of Military and Butchery experiments as static factory
 * methods on the partial CampaignConstants class, and registers goal descriptions for the Butchery
 * experiments. Most factories fill an array with one ChunkConstants per chunk, a list of
 * ObstacleSettings, a list of CollectibleSettings and a module dictionary, then pass them with an
 * effects flag to a new ExperimentConstants. AvoidMovingObstacles instead returns a
 * FixedParamsICCPSettings built from per-chunk FixedChunkData, so each chunk can carry its own
 * obstacle list. Each call allocates fresh collections, so nothing is shared between calls or
 * between experiments.
 */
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
        /// Builds the MilitaryPopcorn configuration; every call returns a new ExperimentConstants
        /// built on new lists, so a caller that edits the result does not affect later calls.
        /// </summary>
        public static ExperimentConstants MilitaryPopcorn()
        {
            // The array length sets how many chunk entries exist; every slot from 0 to 4 is filled
            // below, because an unfilled slot would be left at its default value.
            var ChunkSettings = new ChunkConstants[5];
            // The fourth argument rises 12, 13, 14, 15 over the first four chunks, and the first
            // jumps from 10 to 15 at index 3; indices 3 and 4 are identical.
            ChunkSettings[0] = new ChunkConstants(10, 6, 6, 12, 0, 1, 5);
            ChunkSettings[1] = new ChunkConstants(10, 6, 6, 13, 0, 1, 5);
            ChunkSettings[2] = new ChunkConstants(10, 6, 6, 14, 0, 1, 5);
            ChunkSettings[3] = new ChunkConstants(15, 6, 6, 15, 0, 1, 5);
            ChunkSettings[4] = new ChunkConstants(15, 6, 6, 15, 0, 1, 5);

            // whether or not to play the standard effects at the beginning
            bool playStandardEffects = false;

            // override the standard effects (null for no effects, and avoid effects that cause a broken alpha)
            EEffect[] ForcedEffects = new EEffect[0];

            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // In this list the fifth argument is 0 for most obstacles, while Flamethrower uses 10
            // and BrokenPipe 100.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 0, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 0, true)); 
            // Flamethrower's second argument of 700 is seven times the 100 used by most entries
            // here, by far the largest value in this obstacle list.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Flamethrower, 700, 100, 10, 10, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BrokenPipe, 200, 100, 10, 100, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Helicopter, 50, 100, 10, 0, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.TripMine, 50, 100, 10, 0, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 0, true)); 
            obstacleSettings.Add(new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Drone, 100, 100, 10, 0, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // In every collectible list in this file the fourth argument is -10, except for
            // DrillSergeant, Sausage and Booze, which use 10, and Antidote in
            // AvoidMovingObstacles; the last two arguments are always true and false.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 25, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 300, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Decoy, 100, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false)); 
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false)); 

            // init the settings for the active module classes
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>();

            // The arguments go to ExperimentConstants in the order chunks, effects flag, forced
            // effects, obstacles, collectibles, modules; the module dictionary is empty here
            // rather than null.
            return new ExperimentConstants(
                ChunkSettings,
                playStandardEffects, ForcedEffects,
                obstacleSettings, collectibleSettings, moduleSettings);
        }

        /// <summary>
        /// Builds the SurviveWithoutSlowDown configuration with four chunks and thirteen obstacles,
        /// adding BootOnAStick, RobotLauncher and GasCloud to the set that MilitaryPopcorn uses,
        /// but without Drone.
        /// </summary>
        public static ExperimentConstants SurviveWithoutSlowDown()
        {
            var ChunkSettings = new ChunkConstants[4];
            // The second argument is 0 in all four chunks of this experiment, whereas every other
            // Military chunk in this file uses 4 or 6; indices 0 and 1 are identical.
            ChunkSettings[0] = new ChunkConstants(10, 0, 5, 12, 0, 1, 5);
            ChunkSettings[1] = new ChunkConstants(10, 0, 5, 12, 0, 1, 5);
            ChunkSettings[2] = new ChunkConstants(12, 0, 5, 15, 0, 1, 5);
            ChunkSettings[3] = new ChunkConstants(15, 0, 5, 15, 0, 1, 5);

            // Same effect settings as MilitaryPopcorn: standard effects off and an empty
            // forced-effects array.
            bool playStandardEffects = false;
            EEffect[] ForcedEffects = new EEffect[0];
            
            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // Every obstacle here uses 100 as its fifth argument, unlike MilitaryPopcorn, where
            // most use 0.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 150, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true));
            // Both saw variants use 7 as the fourth argument, where the rest of the list uses 10.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 7, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 7, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Bombardment, 50, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.GasCloud, 50, 100, 10, 100, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 25, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false));
            // Bunker first appears here, with a second argument of 50, half the 100 shared by most
            // collectibles in this list.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Bunker, 50, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Decoy, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false));

            // init the settings for the active module classes
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>();

            return new ExperimentConstants(
                ChunkSettings,
                playStandardEffects, ForcedEffects,
                obstacleSettings, collectibleSettings, moduleSettings);
        }

        /// <summary>
        /// Builds MilitaryCollectTokens; it is the only factory in this file that includes the
        /// Token collectible.
        /// </summary>
        public static ExperimentConstants MilitaryCollectTokens()
        {
            var ChunkSettings = new ChunkConstants[4];
            // The third argument climbs 8, 9, 10, 10 and the fourth 10, 12, 12, 14, while the
            // first stays at 10 until the last chunk raises it to 12.
            ChunkSettings[0] = new ChunkConstants(10, 4, 8, 10, 0, 1, 5);
            ChunkSettings[1] = new ChunkConstants(10, 4, 9, 12, 0, 1, 5);
            ChunkSettings[2] = new ChunkConstants(10, 4, 10, 12, 0, 1, 5);
            ChunkSettings[3] = new ChunkConstants(12, 4, 10, 14, 0, 1, 5);

            bool playStandardEffects = false;
            EEffect[] ForcedEffects = new EEffect[0];

            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // All fourteen obstacles share the same numbers (100, 100, 10, 100, true), and the
            // list matches MilitaryExtraCareful entry for entry, order included.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.GasCloud, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Drone, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 100, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // Every collectible except Token and Antidote uses 100 as its second argument here,
            // including Indestructoid, which is 25 in the two experiments above.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Bunker, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false));
            // Token's second argument of 800 is eight times the 100 used by the other collectibles
            // here, and sixteen times Antidote's 50.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Token, 800, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false));

            // init the settings for the active module classes
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>();

            return new ExperimentConstants(
                ChunkSettings,
                playStandardEffects, ForcedEffects,
                obstacleSettings, collectibleSettings, moduleSettings);
        }

        /// <summary>
        /// Builds MilitaryTimeAttack with five chunks; it is the only factory in this file whose
        /// chunks use a sixth argument below 1.
        /// </summary>
        public static ExperimentConstants MilitaryTimeAttack()
        {
            var ChunkSettings = new ChunkConstants[5];
            // The sixth argument is written as a float division: 80f/100 gives 0.8, and the later
            // chunks get 0.5 and 0.4. Dropping the f would make it integer division, and 80/100
            // would yield 0. Indices 2 to 4 are identical.
            ChunkSettings[0] = new ChunkConstants(12, 4, 8, 17, 0, 80f/100, 5);
            ChunkSettings[1] = new ChunkConstants(12, 4, 9, 17, 0, 50f / 100, 5);
            ChunkSettings[2] = new ChunkConstants(15, 4, 10, 17, 0, 40f / 100, 5);
            ChunkSettings[3] = new ChunkConstants(15, 4, 10, 17, 0, 40f / 100, 5);
            ChunkSettings[4] = new ChunkConstants(15, 4, 10, 17, 0, 40f / 100, 5);

            bool playStandardEffects = false;
            EEffect[] ForcedEffects = new EEffect[0];

            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // These twelve obstacles are the first twelve of MilitaryCollectTokens, in the same
            // order and with the same numbers, without the two saw variants at its end.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.GasCloud, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Drone, 100, 100, 10, 100, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // Indestructoid is set to 30 here, between the 25 of MilitaryPopcorn and the 100 of
            // MilitaryCollectTokens.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 30, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Bunker, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Decoy, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false));
            // MysteryMilitary is used only in this factory's collectible list.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.MysteryMilitary, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false));

            // init the settings for the active module classes
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>();

            return new ExperimentConstants(
                ChunkSettings,
                playStandardEffects, ForcedEffects,
                obstacleSettings, collectibleSettings, moduleSettings);
        }

        /// <summary>
        /// Builds MilitaryExtraCareful from a single chunk entry, so there is no progression of
        /// ChunkConstants as in the other factories.
        /// </summary>
        public static ExperimentConstants MilitaryExtraCareful()
        {
            var ChunkSettings = new ChunkConstants[1];
            // Its fourth argument of 30 is the largest value in that position anywhere in this
            // file; the next highest is 17, in MilitaryTimeAttack.
            ChunkSettings[0] = new ChunkConstants(15, 4, 8, 30, 0, 1, 5);

            bool playStandardEffects = false;
            EEffect[] ForcedEffects = new EEffect[0];

            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // The obstacle list is identical to MilitaryCollectTokens, so a change meant for both
            // experiments has to be made in both places.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.GasCloud, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Drone, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 100, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // Only four collectibles are set up, without the Indestructoid, Nuke, Antidote and
            // other items that the other Military experiments include.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false));

            // init the settings for the active module classes
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>();

            return new ExperimentConstants(
                ChunkSettings,
                playStandardEffects, ForcedEffects,
                obstacleSettings, collectibleSettings, moduleSettings);
        }

        /// <summary>
        /// Saves the descriptions for motions in the Butchery world.
        /// </summary>
        private static void CreateButcheryDescriptions()
        {
            // achievements
            AddDescription(EExperiment.ButcheryWarmUp, 0, 500, 1000, new ClipDescription("butchery_warmup"), ClipDescription.SurviveGoal);
            // In most entries the fourth argument is twice the third, as with 500 and 1000 here;
            // WallPainter (350, 600) and ButcheryTimeAttack (3000, 5000) break that pattern.
            // AvoidMovingObstacles uses 100 as its second argument with SurviveGoal, while the
            // other two SurviveGoal entries use 0.
            AddDescription(EExperiment.AvoidMovingObstacles, 100, 500, 1000, new ClipDescription("butchery_moving_obst"), ClipDescription.SurviveGoal);
            // Where the goal is built with a count, the second argument equals that count: 10 for
            // CanChickenFocus, Oktoberfest, ButcheryCollectTokens and SuperMeatChicken, 1 for
            // SurviveBadCrop, 20 for GatherPowerUps and 0 for ButcheryTimeAttack. Keep the two in
            // step when editing either.
            AddDescription(EExperiment.CanChickenFocus, 10, 500, 1000, new ClipDescription("butchery_focus"), ClipDescription.CountObjective2("focus_parasite", "focus_bucket", 10));
            AddDescription(EExperiment.Oktoberfest, 10, 1500, 3000, new ClipDescription("butchery_oktober"), ClipDescription.CountObjective("SausageMotion", 10));
            AddDescription(EExperiment.SurviveBadCrop, 1, 50, 100, new ClipDescription("butchery_badcrop"), ClipDescription.CountObjectiveGreaterThan("star_w_glow", 1));
            // Greuceanu and WallPainter pass a plain ClipDescription as the goal instead of a
            // counting helper, so their second arguments, 20 and 250, are not repeated anywhere in
            // the goal.
            AddDescription(EExperiment.Greuceanu, 20, 5000, 10000, new ClipDescription("butchery_freezer"), new ClipDescription("freezer_objective_count"));
            // GatherPowerUps builds its goal by hand: a LayerConfiguration with LayerType.REPEAT
            // fills "required_count" with the string "20", which must be kept equal to the numeric
            // 20 passed before it.
            AddDescription(EExperiment.GatherPowerUps, 20, 1500, 3000, new ClipDescription("butchery_collect"), new ClipDescription("hatchery_collectibles_goal", new LayerConfiguration[] { new LayerConfiguration(LayerType.REPEAT, "required_count", "20") }));
            AddDescription(EExperiment.WallPainter, 250, 350, 600, new ClipDescription("butchery_paint_walls"), new ClipDescription("painter_objective_count"));
            AddDescription(EExperiment.ButcheryCollectTokens, 10, 2000, 4000, new ClipDescription("tokens"), ClipDescription.CountObjective("ButcheryToken", 10));
            // Here the threshold given to CountObjectiveGreaterThan is 0, matching the 0 passed as
            // the second argument, just as SurviveBadCrop pairs 1 with 1.
            AddDescription(EExperiment.ButcheryTimeAttack, 0, 3000, 5000, new ClipDescription("timeattack"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            AddDescription(EExperiment.SuperMeatChicken, 10, 15000, 30000, new ClipDescription("butchery_smb"), ClipDescription.CountObjective("BandageMotion", 10));
            AddDescription(EExperiment.ButcheryExtraCareful, 0, 300, 600, new ClipDescription("butchery_extracareful"), ClipDescription.SurviveGoal);
        }

        /// <summary>
        /// Builds ButcheryWarmUp with four chunks; unlike the other ExperimentConstants factories,
        /// it declares no ForcedEffects array or module dictionary.
        /// </summary>
        public static ExperimentConstants ButcheryWarmUp()
        {
            var ChunkSettings = new ChunkConstants[4];
            // The first argument rises by one per chunk, from 9 to 12, while the third falls from
            // 7 to 5 and the fourth goes 8, 9, 10, 10.
            ChunkSettings[0] = new ChunkConstants(9, 4, 7, 8, 0, 1, 5);
            ChunkSettings[1] = new ChunkConstants(10, 4, 6, 9, 0, 1, 5);
            ChunkSettings[2] = new ChunkConstants(11, 4, 5, 10, 0, 1, 5);
            ChunkSettings[3] = new ChunkConstants(12, 4, 5, 10, 0, 1, 5);

            bool playStandardEffects = false;

            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // Only four obstacles are used, each with 0 as its fifth argument; their second
            // arguments range from 70 for RotatingSawInTheAir to 120 for Barrier.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSaw, 110, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawInTheAir, 70, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Forks, 80, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 120, 100, 10, 0, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 60, 100, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 60, 100, -10, true, false));
            // Sausage is the only entry in this list with a positive fourth argument.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Sausage, 60, 100, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false));

            // null takes the place of the forced-effects array and the module dictionary that the
            // other ExperimentConstants factories pass as empty collections, so
            // ExperimentConstants receives both null and empty values for these two arguments
            // across this file.
            return new ExperimentConstants(ChunkSettings, playStandardEffects, null, obstacleSettings, collectibleSettings, null);
        }

        /// <summary>
        /// Returns a FixedParamsICCPSettings rather than an ExperimentConstants. Each of the five
        /// chunks is a FixedChunkData that carries its own ChunkConstants, obstacle list,
        /// collectible list and module settings, so one new obstacle can be introduced per chunk.
        /// </summary>
        public static FixedParamsICCPSettings AvoidMovingObstacles()
        {
            // make an array containing all *common* obstacle settings
            List<ObstacleSettings> commonObstacleSetup = new List<ObstacleSettings>();
            // All common obstacles pass false as their last argument, where the
            // ExperimentConstants factories in this file pass true.
            commonObstacleSetup.Add(new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 0, false));
            commonObstacleSetup.Add(new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, false));
            commonObstacleSetup.Add(new ObstacleSettings(EObstacle.Forks, 100, 100, 10, 0, false));
            commonObstacleSetup.Add(new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 0, false));

            // init the settings the for common collectibles
            List<CollectibleSettings> commonCollectibleSettings = new List<CollectibleSettings>();
            // This list and the module dictionary below are handed to all five chunks as the same
            // instances; only the obstacle lists are copied per chunk.
            commonCollectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 40, 100, -10, true, false));
            commonCollectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 60, 100, -10, true, false));
            commonCollectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false));
            commonCollectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false));
            // Antidote uses 10 as its fourth argument here, while every other list in this file
            // gives it -10.
            commonCollectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 50, 100, 10, true, false));
            commonCollectibleSettings.Add(new CollectibleSettings(ECollectible.Sausage, 60, 100, 10, true, false));

            // init the settings for the active module classes
            SerializableDictionary<EModule, ModuleSettings> commonModuleSettings = new SerializableDictionary<EModule, ModuleSettings>();

            // create an array of all chunks, with attriutes
            FixedChunkData[] chunks = new FixedChunkData[5];
            // Chunk 0 gets the common obstacle list itself rather than a copy, with four entries.
            chunks[0] = new FixedChunkData(new ChunkConstants(7, 4, 8, 8, 0, 1, 5), commonObstacleSetup, commonCollectibleSettings, commonModuleSettings);

            // add new, unique obstacle
            List<ObstacleSettings> new1 = new List<ObstacleSettings>(commonObstacleSetup);
            // new1 is a copy made by the List constructor, so adding RotatingSawOnRail here leaves
            // commonObstacleSetup at four entries.
            new1.Add(new ObstacleSettings(EObstacle.RotatingSawOnRail, 400, 100, 10, 0, false));
            // Chunks 1 and 2 use identical ChunkConstants; they differ only in the obstacle added
            // on top of the common four.
            chunks[1] = new FixedChunkData(new ChunkConstants(9, 4, 8, 10, 0, 1, 5), new1, commonCollectibleSettings, commonModuleSettings);

            // add new, unique obstacle
            List<ObstacleSettings> new2 = new List<ObstacleSettings>(commonObstacleSetup);
            // Same pattern as the chunk before: a fresh copy of the four common obstacles, with
            // SpinningMeatChopper added at 400.
            new2.Add(new ObstacleSettings(EObstacle.SpinningMeatChopper, 400, 100, 10, 0, false));
            chunks[2] = new FixedChunkData(new ChunkConstants(9, 4, 8, 10, 0, 1, 5), new2, commonCollectibleSettings, commonModuleSettings);

            // add new, unique obstacle
            List<ObstacleSettings> new3 = new List<ObstacleSettings>(commonObstacleSetup);
            new3.Add(new ObstacleSettings(EObstacle.Butcher, 400, 100, 10, 0, false));
            // Butcher's chunk raises the second ChunkConstants argument from 4 to 5, and the final
            // chunk keeps it at 5.
            chunks[3] = new FixedChunkData(new ChunkConstants(9, 5, 8, 10, 0, 1, 5), new3, commonCollectibleSettings, commonModuleSettings);

            // add new, all obstacles
            List<ObstacleSettings> new4 = new List<ObstacleSettings>(commonObstacleSetup);
            // The final chunk combines all three new obstacles in one seven-entry list. Their
            // second arguments are lower than in their own chunks: 200 for the rail saw and the
            // chopper and 100 for Butcher, against 400 each before.
            new4.Add(new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0, false));
            new4.Add(new ObstacleSettings(EObstacle.SpinningMeatChopper, 200, 100, 10, 0, false));
            new4.Add(new ObstacleSettings(EObstacle.Butcher, 100, 100, 10, 0, false));
            // This last chunk raises the first ChunkConstants argument from 9 to 10; chunk 0
            // starts at 7.
            chunks[4] = new FixedChunkData(new ChunkConstants(10, 5, 8, 10, 0, 1, 5), new4, commonCollectibleSettings, commonModuleSettings);

            return new FixedParamsICCPSettings(chunks, null, false);
        }

        /// <summary>
        /// Builds CanChickenFocus; all five chunks use the same ChunkConstants values, so the setup
        /// does not change from chunk to chunk.
        /// </summary>
        public static ExperimentConstants CanChickenFocus()
        {
            var ChunkSettings = new ChunkConstants[5];
            ChunkSettings[0] = new ChunkConstants(8, 8, 8, 8, 0, 1, 5);
            ChunkSettings[1] = new ChunkConstants(8, 8, 8, 8, 0, 1, 5);
            ChunkSettings[2] = new ChunkConstants(8, 8, 8, 8, 0, 1, 5);
            ChunkSettings[3] = new ChunkConstants(8, 8, 8, 8, 0, 1, 5);
            ChunkSettings[4] = new ChunkConstants(8, 8, 8, 8, 0, 1, 5);

            bool playStandardEffects = false;

            EEffect[] ForcedEffects = new EEffect[0];

            // init the settings for our ICCP-generated obstacles
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>();
            // BucketOfOrgans appears only in this factory and has the highest second argument in
            // the list, at 250.
            obstacleSettings.Add(new ObstacleSettings(EObstacle.BucketOfOrgans, 250, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSaw, 90, 100, 9, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 9, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Barrier, 90, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Forks, 70, 100, 7, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.SpinningMeatChopper, 100, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.Butcher, 80, 100, 10, 0, true));
            obstacleSettings.Add(new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true));

            // init the settings the for ICCP-generated collectibles
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            // The four power-ups and Booze use 10 as their third argument, where most collectible
            // entries in this file use 100; Sausage and Antidote keep 100.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedUp, 100, 10, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.SpeedDown, 100, 10, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Indestructoid, 100, 10, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.CornMagnet, 100, 10, -10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Sausage, 70, 100, 10, true, false));
            // Booze appears only here and, like Sausage, has a positive fourth argument; its
            // second argument of 120 is the highest in this list.
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Booze, 120, 10, 10, true, false));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.Antidote, 100, 100, -10, true, false));

            // init the settings for the active module classes
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>();

            return new ExperimentConstants(
                ChunkSettings,
                playStandardEffects, ForcedEffects,
                obstacleSettings, collectibleSettings, moduleSettings);
        }

    }
}
