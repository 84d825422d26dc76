/*
 * Defines the military experiment presets as static factory methods on the partial
 * CampaignConstants class. Each method builds its parts from literals: an array of ChunkConstants,
 * a thickness flag, optional scenario effects, a list of ObstacleSettings, a list of
 * CollectibleSettings and, in some methods, a module dictionary. It then passes them to an
 * ExperimentConstants constructor. The methods share no state and need no call order. Every call
 * allocates new arrays, lists and dictionaries, so a caller that edits the returned data does not
 * change what later calls return. The presets differ only in which entries they include and in the
 * numbers they pass.
 */
namespace Chicken.Experiments.Constants
{
    using System.Collections.Generic;
    using Chicken.Environment;
    using Chicken.Modules;

    public partial class CampaignConstants
    {
        /// <summary>
        /// Returns a preset with nine obstacle kinds, five collectible kinds and no module
        /// dictionary. It is the only method in this file whose obstacle list has no TripMine.
        /// </summary>
        public static ExperimentConstants MilitaryWarmUp()
        {
            // The five rows match except for the first argument, which runs 9, 10, 11, 12, 12, so
            // the last two rows are identical.
            ChunkConstants[] chunks = new ChunkConstants[]
            {
                new ChunkConstants(9,0f,8,10,0f,1,5),
                new ChunkConstants(10,0f,8,10,0f,1,5),
                new ChunkConstants(11,0f,8,10,0f,1,5),
                new ChunkConstants(12,0f,8,10,0f,1,5),
                new ChunkConstants(12,0f,8,10,0f,1,5),
            };
            // Passed straight to the constructor; it is false here and in every other method of
            // this file.
            bool disableThickness = false;
            // Flamethrower and RotatingSaw take 8 in the fourth argument where the others take 10,
            // and MilitaryChopper takes 75 in the second argument where the rest take 100. All
            // other arguments are the same across the list.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 8, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 8, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 75, 100, 10, 100, true),
            };
            // Only the second argument varies between entries (25, 60, 100, 100, 50). The same
            // five entries, with the same arguments, appear again in BombsSlalom.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 60, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            // Uses the five-argument constructor, so no module dictionary is passed. It passes
            // null for the effects argument where some other methods pass an empty array.
            return new ExperimentConstants(chunks, disableThickness, null, obstacles, collectibles);
        }

        /// <summary>
        /// Returns the only preset here with a non-empty module dictionary, and the only one whose
        /// chunk rows have a nonzero fifth argument (0.1f).
        /// </summary>
        public static ExperimentConstants BombsSlalom()
        {
            // Across the five rows the first argument runs 10, 10, 14, 14, 14, the third falls 14,
            // 10, 10, 8, 6 and the fourth goes 10, 12, 12, 13, 13. The other arguments stay fixed.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10, 0f, 14, 10, 0.1f, 1, 5),
                new ChunkConstants(10, 0f, 10, 12, 0.1f, 1, 5),
                new ChunkConstants(14, 0f, 10, 12, 0.1f, 1, 5),
                new ChunkConstants(14, 0f, 8, 13, 0.1f, 1, 5),
                new ChunkConstants(14, 0f, 6, 13, 0.1f, 1, 5),
            };
            bool disabletThickness = false;
            // An empty, non-null array. Five methods in this file pass null in this slot instead,
            // so the constructor receives both forms.
            EEffect[] scenarioEffects = new EEffect[0];
            // In the second argument TripMine has 200, and RotatingSawOnRail and MilitaryChopper
            // have 150, against 100 for the rest. Every other argument matches across the ten
            // entries.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 200, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 150, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 150, 100, 10, 100, true),
            };
            // Identical to the MilitaryWarmUp collectible list. Editing one does not affect the
            // other, because each method builds its own list on every call.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 60, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            // A collection initializer calls Add for each pair, so listing the same EModule twice
            // would throw ArgumentException when this method runs, not at compile time. All four
            // trip-mine modules get the same ModuleSettings(10, 0, 0, 100).
            Dictionary<EModule, ModuleSettings> modules = new Dictionary<EModule, ModuleSettings>()
            {
                {EModule.LeftWalledTripMines, new ModuleSettings(10, 0, 0, 100) },
                {EModule.RightWalledTripMines, new ModuleSettings(10, 0, 0, 100) },
                {EModule.AlternatingTripMines1, new ModuleSettings(10, 0, 0, 100) },
                {EModule.AlternatingTripMines2, new ModuleSettings(10, 0, 0, 100) },
            };
            // The six-argument overload carries the module dictionary. The other methods that use
            // this overload pass an empty dictionary instance, not null.
            return new ExperimentConstants(challenge, disabletThickness, scenarioEffects, obstacles, collectibles, modules);
        }

        /// <summary>
        /// Returns a preset whose collectible list adds Bunker. Indestructoid and Bunker take 500
        /// in the second argument, five times the 100 given to CornMagnet, SpeedUp and SpeedDown.
        /// </summary>
        public static ExperimentConstants ChickenLikesBowling()
        {
            // All five rows share every argument except the first, which runs 10, 10, 14, 15, 17.
            // The fourth argument is 15 in each row.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10, 0f, 8, 15, 0f, 1, 5),
                new ChunkConstants(10, 0f, 8, 15, 0f, 1, 5),
                new ChunkConstants(14, 0f, 8, 15, 0f, 1, 5),
                new ChunkConstants(15, 0f, 8, 15, 0f, 1, 5),
                new ChunkConstants(17, 0f, 8, 15, 0f, 1, 5),
            };
            bool disabletThickness = false;
            // Empty, non-null effects array, as in BombsSlalom.
            EEffect[] scenarioEffects = new EEffect[0];
            // Every entry uses the same arguments (100, 100, 10, 100, true). The list therefore
            // names the same ten obstacle kinds as BombsSlalom and differs from it only in the
            // numbers.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 100, 100, 10, 100, true),
            };
            // Six entries; this is the first list in the file to include Bunker.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 500, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Bunker, 500, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            // Empty but non-null, so the six-argument overload receives a dictionary with zero
            // entries rather than null.
            Dictionary<EModule, ModuleSettings> modules = new Dictionary<EModule, ModuleSettings>()
            {

            };
            return new ExperimentConstants(challenge, disabletThickness, scenarioEffects, obstacles, collectibles, modules);
        }

        /// <summary>
        /// Returns a four-chunk preset that adds Bombardment to the obstacles and Adrenaline to the
        /// collectibles. Its obstacle list has no RotatingSaw, unlike the three methods above it.
        /// </summary>
        public static ExperimentConstants CanChickenBecomeSuperSoldier()
        {
            // The rows come in pairs: two of (10, 0f, 8, 12, ...) and then two of (15, 0f, 8, 15,
            // ...). That gives four rows rather than five.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10, 0f, 8, 12, 0f, 1, 5),
                new ChunkConstants(10, 0f, 8, 12, 0f, 1, 5),
                new ChunkConstants(15, 0f, 8, 15, 0f, 1, 5),
                new ChunkConstants(15, 0f, 8, 15, 0f, 1, 5),
            };
            bool disabletThickness = false;
            // Bombardment takes 250 in the second argument. Every other entry has 100 there and
            // the same remaining arguments.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Bombardment, 250, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 100, 100, 10, 100, true),
            };
            // Adrenaline's 300 and Indestructoid's 25 are the extremes of the second argument in
            // this list. Antidote keeps the 50 it has in every method that lists it.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 25, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Bunker, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Adrenaline, 300, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            // Five-argument overload with null effects, as in MilitaryWarmUp; no module dictionary
            // is supplied.
            return new ExperimentConstants(challenge, disabletThickness, null, obstacles, collectibles);
        }

        /// <summary>
        /// Returns the first preset in this file to add the SniperCrosshair and RobotLauncher
        /// obstacles and the Decoy collectible.
        /// </summary>
        public static ExperimentConstants CanChickenStandBehindEnemyLines()
        {
            // Four rows in two pairs: the first argument is 10 and then 12, and the fourth is 12
            // and then 13. The third argument stays fixed at 10.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10, 0f, 10, 12, 0f, 1, 5),
                new ChunkConstants(10, 0f, 10, 12, 0f, 1, 5),
                new ChunkConstants(12, 0f, 10, 13, 0f, 1, 5),
                new ChunkConstants(12, 0f, 10, 13, 0f, 1, 5),
            };
            bool disabletThickness = false;
            // In the second argument CannonWithBombs and SniperCrosshair take 200, RobotLauncher
            // 300 and Bombardment 50, against 100 elsewhere. All thirteen entries share the
            // remaining arguments.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Bombardment, 50, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SniperCrosshair, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RobotLauncher, 300, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 100, 100, 10, 100, true),
            };
            // Bunker is the only collectible entry in the file with -20 in the fourth argument,
            // and here it has the list's lowest second argument, 5. Decoy gets 250.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Bunker, 5, 100, -20, true, false),
                new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Decoy, 250, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            return new ExperimentConstants(challenge, disabletThickness, null, obstacles, collectibles);
        }

        /// <summary>
        /// Returns a preset with twelve obstacle kinds and nine collectible kinds. It is the only
        /// preset here whose collectibles include Nuke together with Bunker and Adrenaline.
        /// </summary>
        public static ExperimentConstants CorruptedByPower()
        {
            // The third and fourth arguments change together: (10, 10), (9, 12), (8, 13), (8, 14).
            // The first argument steps from 10 to 15 at the third row.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10, 0f, 10, 10, 0f, 1, 5),
                new ChunkConstants(10, 0f, 9, 12, 0f, 1, 5),
                new ChunkConstants(15, 0f, 8, 13, 0f, 1, 5),
                new ChunkConstants(15, 0f, 8, 14, 0f, 1, 5),
            };
            bool disabletThickness = false;
            // All twelve entries use identical arguments, so no obstacle kind is set apart by its
            // numbers. RotatingSaw is absent.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 100, 100, 10, 100, true),
            };
            // Nuke takes 800 in the second argument. That is four times Decoy's 200 and eight
            // times the 100 of CornMagnet, SpeedUp, SpeedDown and Adrenaline.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Bunker, 70, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Decoy, 200, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Nuke, 800, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            return new ExperimentConstants(challenge, disabletThickness, null, obstacles, collectibles);
        }

        /// <summary>
        /// Returns the only preset whose chunk rows have 0 in the third argument. It is also the
        /// only one with no Antidote, and its collectible list holds just one entry.
        /// </summary>
        public static ExperimentConstants PostApocalypticChicken()
        {
            // Every row has 18 first and 8 second, written without the f suffix other methods use
            // in that slot. Only the fourth argument changes, from 10 to 12 at the third row.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(18, 8, 0, 10, 0f, 1, 5),
                new ChunkConstants(18, 8, 0, 10, 0f, 1, 5),
                new ChunkConstants(18, 8, 0, 12, 0f, 1, 5),
                new ChunkConstants(18, 8, 0, 12, 0f, 1, 5),
            };

            bool disabletThickness = false;
            // There is no CannonWithBombs or Helicopter. GasCloud's 500 is the largest second
            // argument. Barrier, Flamethrower, BrokenPipe and BootOnAStick take 200, and the three
            // hard obstacles take 300.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.Barrier, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 200, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.GasCloud, 500, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 300, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 300, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 300, 100, 10, 100, true),
            };
            // DrillSergeant takes +10 in the fourth argument, where every other collectible entry
            // in the file takes -10 or, once, -20. It keeps +10 in every method that lists it.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            { 
                new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false),
            };
            // Five-argument overload with null effects and no module dictionary.
            return new ExperimentConstants(challenge, disabletThickness, null, obstacles, collectibles);
        }

        /// <summary>
        /// Returns the preset with the most obstacle kinds in the file, fourteen. Drone takes 600
        /// among the obstacles and Decoy matches it at 600 among the collectibles.
        /// </summary>
        public static ExperimentConstants CanChickenOutrunDrones()
        {
            // The second argument is 6f in every row and the fourth stays at 12. The third climbs
            // 6, 6, 7, 8.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10,6f,6, 12, 0f, 1, 5),
                new ChunkConstants(10,6f,6, 12, 0f, 1, 5),
                new ChunkConstants(15,6f,7, 12, 0f, 1, 5),
                new ChunkConstants(15,6f,8, 12, 0f, 1, 5),
            };
            bool disabletThickness = false;
            EEffect[] scenarioEffects = new EEffect[0];
            // GasCloud and Drone sit under the hard heading here, and BrokenPipe drops to 50.
            // MilitaryChopper is left out.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 50, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true),
                // Hard chicken obstacles
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.GasCloud, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Drone, 600, 100, 10, 100, true),
            };
            // Nine entries, tying with CorruptedByPower and MilitaryPaintTheWalls for the largest
            // collectible list in the file.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Bunker, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Decoy, 600, 100, -10, true, false),
                new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
            };
            // Empty dictionary, as in ChickenLikesBowling. Any module added here needs a key not
            // already present, since a duplicate key makes the initializer throw.
            Dictionary<EModule, ModuleSettings> modules = new Dictionary<EModule, ModuleSettings>()
            {

            };
            return new ExperimentConstants(challenge, disabletThickness, scenarioEffects, obstacles, collectibles, modules);
        }

        /// <summary>
        /// Returns the only preset that lists MysteryMilitary. Besides the kinds its inline notes
        /// exclude, its obstacle list also lacks Helicopter and BootOnAStick.
        /// </summary>
        public static ExperimentConstants MilitaryPaintTheWalls()
        {
            // The second argument is fixed at 4f and the fourth at 10. The third falls 10, 8, 8, 6
            // as the first steps from 10 to 15.
            ChunkConstants[] challenge = new ChunkConstants[]
            {
                new ChunkConstants(10,4f,10, 10, 0f, 1, 5),
                new ChunkConstants(10,4f,8, 10, 0f, 1, 5),
                new ChunkConstants(15,4f,8, 10, 0f, 1, 5),
                new ChunkConstants(15,4f,6, 10, 0f, 1, 5),
            };
            bool disabletThickness = false;
            EEffect[] scenarioEffects = new EEffect[0];
            // RotatingSaw takes 700 in the second argument and 5 in the fourth, the lowest fourth
            // value in the file. RotatingSawOnRail takes 8 there.
            List<ObstacleSettings> obstacles = new List<ObstacleSettings>()
            {
                // No barriers at all in challenge
                // Medium chicken obstacles
                new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Flamethrower, 50, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.BrokenPipe, 50, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.GasCloud, 70, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Drone, 70, 100, 10, 100, true),
                // Hard chicken obstacles
                // No robot launcher at all in challenge
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 8, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 700, 100, 5, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper, 100, 100, 10, 100, true),
            };
            // Nuke takes 100 here, against 800 in CorruptedByPower, the only other method that
            // lists it.
            List<CollectibleSettings> collectibles = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.Indestructoid, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                // No bunker at all in challenge
                new CollectibleSettings(ECollectible.Decoy, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.DrillSergeant, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.MysteryMilitary, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
                // No adrenaline at all in challenge
            };
            Dictionary<EModule, ModuleSettings> modules = new Dictionary<EModule, ModuleSettings>()
            {

            };
            // Six-argument overload with an empty effects array and an empty module dictionary,
            // the same shape as CanChickenOutrunDrones.
            return new ExperimentConstants(challenge, disabletThickness, scenarioEffects, obstacles, collectibles, modules);
        }
    }
}
