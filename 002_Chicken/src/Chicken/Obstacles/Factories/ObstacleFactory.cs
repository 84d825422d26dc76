/*
 * Maps each listed obstacle kind to a factory builder, and supplies the shared steps that turn a
 * factory into an obstacle placed inside a level block. When the type first initializes, a static
 * table of lambdas is built. Each lambda makes a fresh Simple, CustomAlloc, Tappable or
 * SwitchBased factory from obstacle data looked up by string key, plus an unlock texture name.
 * GetNewFactoryInstance runs one of those lambdas. LoadContent stores the sprite sheet and
 * registers the factory's animation clips, and AddInLevel creates the runtime obstacle, asks the
 * subclass for a placement, allocates it and attaches the obstacle to a block module.
 */
using System;
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Aquarium;
using Chicken.Obstacles.Butchery;
using Chicken.Obstacles.Cemetery;
using Chicken.Obstacles.Common;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Hatchery;
using Chicken.Obstacles.Military;
using Chicken.Obstacles.Ninja;
using Chicken.Obstacles.Physics;
using Chicken.Textures;

namespace Chicken.Obstacles.Factories
{
    /// <summary>
    /// Subclasses must supply Name and FindObstaclePlacement, and may override the virtual members
    /// to change the in-level class, effects, clips, reset behaviour or the whole AddInLevel path.
    /// </summary>
    public abstract class ObstacleFactory
    {
        /// <summary>
        /// Set once by the constructor and exposed read-only through UnlockTexName; nothing here
        /// checks it for null or for a match in the sprite sheet.
        /// </summary>
        private string _unlockTexName;
        public abstract EObstacle Name { get; }
        /// <summary>
        /// Zero-length defaults returned by Effects and AnimationClips; because they hold no
        /// elements, one shared instance can back every factory that does not override those
        /// properties.
        /// </summary>
        public static readonly EEffect[] NoEffects = new EEffect[0];
        public static readonly string[] NoClips = new string[0];

        /// <summary>
        /// Public field assigned by LoadContent; it stays null until LoadContent has run on this
        /// instance, and each factory made by GetNewFactoryInstance holds its own.
        /// </summary>
        public ISpriteSheet SpriteSheet;


        /// <summary>
        /// Filled once during type initialization, so the first use of any static member of
        /// ObstacleFactory builds the whole table. The values are builders rather than factories,
        /// so each caller of GetNewFactoryInstance gets its own factory object. A duplicate key
        /// passed to Add would throw during type initialization, and every later use of the class
        /// would then fail with a TypeInitializationException.
        /// </summary>
        private static Dictionary<EObstacle, Func<ObstacleFactory>> _factories =
            InitFactoryFactories();

        /// <summary>
        /// Returns where this obstacle would go in the grid, or null when no spot is found;
        /// AddInLevel treats null as "do not place" and returns null without allocating anything.
        /// </summary>
        public abstract ObstaclePlacement FindObstaclePlacement(ObstacleGrid grid, Random rand);

        /// <summary>
        /// Each lambda captures obsts and does its string lookup only when it is invoked, so a data
        /// key missing from ObstacleDatas surfaces as a KeyNotFoundException on that
        /// GetNewFactoryInstance call, not while the table is built.
        /// </summary>
        private static Dictionary<EObstacle, Func<ObstacleFactory>> InitFactoryFactories()
        {

            // The dictionary reference is read once here; its entries are read later, through this
            // same reference, each time a builder runs.
            Dictionary<string, ObstacleData> obsts = ObstacleDatas.Instance.ObstaclesData;
            var f = new Dictionary<EObstacle, Func<ObstacleFactory>>();

            // SimpleObstacleFactory takes the obstacle's data entry and its unlock texture name;
            // when a third argument is given it is an EEffect array, as in BrokenPipe's Water
            // entry below.
            f.Add(EObstacle.BootOnAStick, () => new SimpleObstacleFactory(obsts["BootOnAStick"],
                "BootOnAStickUnlocked"));

            f.Add(EObstacle.BrokenPipe, () => new SimpleObstacleFactory(obsts["BrokenPipe"],
                "BrokenPipeUnlocked", new[] { EEffect.Water }));

            f.Add(EObstacle.Barrier, () => new SimpleObstacleFactory(obsts["Barrier"],
                "BarrierLeft"));

            f.Add(EObstacle.AnimatedBarrier, () => new SimpleObstacleFactory(obsts["AnimatedBarrier"],
                "AnimatedBarrierUnlocked"));

            f.Add(EObstacle.Saw, () => new SimpleObstacleFactory(obsts["Saw"],
                "SawUnlocked"));

            f.Add(EObstacle.SawInTheAir, () => new SimpleObstacleFactory(obsts["SawInTheAir"],
                "SawUnlocked"));

            // The two rotating saws put their own name in the fifth argument, while the two
            // choppers further down put SpinningMeatChopper in the sixth; the positional nulls
            // keep each value in the slot the constructor expects.
            f.Add(EObstacle.RotatingSaw, () => new SimpleObstacleFactory(obsts["RotatingSaw"],
                "RotatingSawUnlocked", null, null, EObstacle.RotatingSaw, null));

            f.Add(EObstacle.RotatingSawInTheAir, () => new SimpleObstacleFactory(obsts["RotatingSawInTheAir"],
                "RotatingSawUnlocked", null, null, EObstacle.RotatingSawInTheAir, null));

            f.Add(EObstacle.Spike, () => new SimpleObstacleFactory(obsts["Spike"],
                "Spike"));

            f.Add(EObstacle.MilitarySpike, () => new SimpleObstacleFactory(obsts["MilitarySpike"],
                "MilitarySpikeUnlocked"));

            f.Add(EObstacle.Forks, () => new SimpleObstacleFactory(obsts["Forks"],
                "ForksUnlocked"));

            // Custom-allocation factories receive an allocator, the EObstacle name passed
            // explicitly, and the unlock texture; an optional trailing EEffect array follows, as
            // Pentagram and BucketOfOrgans show.
            f.Add(EObstacle.SawOnRail, () => new CustomAllocObstacleFactory(new RailThingAllocator(obsts["SawOnRail"]),
                EObstacle.SawOnRail,
                "SawOnRailUnlocked"));

            f.Add(EObstacle.RotatingSawOnRail, () => new CustomAllocObstacleFactory(new RailThingAllocator(obsts["RotatingSawOnRail"]),
                EObstacle.RotatingSawOnRail,
                "RotatingSawOnRailUnlocked"));

            f.Add(EObstacle.SpinningMeatChopper, () => new SimpleObstacleFactory(obsts["SpinningMeatChopper"],
                "MeatChopperUnlocked"));

            // CemeteryChopper and MilitaryChopper share the "MeatChopper" texture and pass
            // SpinningMeatChopper last. CreateInLevelObstacle lists neither name, so the base
            // AddInLevel works for them only if InLevelObstacleName yields a listed name such as
            // SpinningMeatChopper.
            f.Add(EObstacle.CemeteryChopper, () => new SimpleObstacleFactory(obsts["CemeteryChopper"],
                "MeatChopper", null, null, null, EObstacle.SpinningMeatChopper));

            f.Add(EObstacle.MilitaryChopper, () => new SimpleObstacleFactory(obsts["MilitaryChopper"],
                "MeatChopper", null, null, null, EObstacle.SpinningMeatChopper));

            f.Add(EObstacle.Freezer, () => new SimpleObstacleFactory(obsts["Freezer"],
                "FreezerUnlocked", new[] { EEffect.Frozen }));

            f.Add(EObstacle.Butcher, () => new CustomAllocObstacleFactory(new ButcherAllocator(obsts["Butcher"]),
                EObstacle.Butcher,
                "ButcherUnlocked"));

            f.Add(EObstacle.FanInTheAir, () => new SimpleObstacleFactory(obsts["FanInTheAir"],
                "FanInTheAirUnlocked"));

            f.Add(EObstacle.CowMeat, () => new CustomAllocObstacleFactory(
                new OverhangAllocator(obsts["CowMeat"], 2), EObstacle.CowMeat, "CowMeat"));

            f.Add(EObstacle.CurseThrower, () => new CustomAllocObstacleFactory(
                new LeftOrRightWholeAreaAllocator(obsts["CurseThrower"]), EObstacle.CurseThrower,
                "CurseThrower"));

            f.Add(EObstacle.Ghost, () => new CustomAllocObstacleFactory(
                new LeftOrRightWholeAreaAllocator(obsts["Ghost"]), EObstacle.Ghost, "Ghost"));

            f.Add(EObstacle.Witch, () => new SimpleObstacleFactory(obsts["Witch"],
                "Witch"));

            f.Add(EObstacle.SpiderWeb, () => new SimpleObstacleFactory(obsts["SpiderWeb"],
                "SpiderWeb"));

            f.Add(EObstacle.ZombieHand, () => new SimpleObstacleFactory(obsts["ZombieHand"],
                "ZombieHand"));

            f.Add(EObstacle.FlyingBat, () => new SimpleObstacleFactory(obsts["FlyingBat"],
                "FlyingBat"));

            

            // Bombardment, Darkness, Wormhole and SlashBombardment build their allocators without
            // obstacle data, so these builders never index obsts.
            f.Add(EObstacle.Bombardment, () => new CustomAllocObstacleFactory(new BombardmentAllocator(),
                EObstacle.Bombardment,
                "BombardmentUnlocked"));
            
            f.Add(EObstacle.SniperCrosshair, () => new SimpleObstacleFactory(obsts["SniperCrosshair"],
                "SniperCrosshair"));

            f.Add(EObstacle.TargetingLaser, () => new SimpleObstacleFactory(obsts["TargetingLaser"],
                "TargetingLaserUnlocked"));

            f.Add(EObstacle.RobotLauncher, () => new SimpleObstacleFactory(obsts["RobotLauncher"],
                "RobotLauncherUnlocked"));

            f.Add(EObstacle.Darkness, () => new CustomAllocObstacleFactory(new DarknessAllocator(),
                EObstacle.Darkness,
                "DarknessUnlocked"));

            // Pentagram passes Fire as a trailing effect array, the custom-allocation counterpart
            // of the effect argument used by SimpleObstacleFactory entries.
            f.Add(EObstacle.Pentagram, () => new CustomAllocObstacleFactory(new PentagramAllocator(obsts["Pentagram"]),
                EObstacle.Pentagram, "PentagramUnlocked", new[] { EEffect.Fire }));

            f.Add(EObstacle.Singularity, () => new SimpleObstacleFactory(obsts["Singularity"],
                "SingularityUnlocked"));

            f.Add(EObstacle.Wormhole, () => new CustomAllocObstacleFactory(
                new WormholesAllocator(), EObstacle.Wormhole, "Wormhole"));

            f.Add(EObstacle.TeslaCoil, () => new SimpleObstacleFactory(obsts["TeslaCoil"],
                "TeslaCoilUnlocked"));

            f.Add(EObstacle.BucketOfOrgans, () => new CustomAllocObstacleFactory(
                new OverhangAllocator(obsts["BucketOfOrgans"], 1), EObstacle.BucketOfOrgans,
                "BucketOfOrgansUnlocked", new[] { EEffect.BucketOfOrgans }));

            f.Add(EObstacle.AntigravityField, () => new SimpleObstacleFactory(obsts["AntigravityField"],
                "AntigravityFieldUnlocked"));

            f.Add(EObstacle.EnhancedGravityField, () => new SimpleObstacleFactory(obsts["EnhancedGravityField"],
                "EnhancedGravityFieldUnlocked"));

            f.Add(EObstacle.ZombieSpike, () => new SimpleObstacleFactory(obsts["ZombieSpike"],
                "ZombieSpike"));

            f.Add(EObstacle.Flamethrower, () => new SimpleObstacleFactory(obsts["Flamethrower"],
                "Flamethrower", new[] { EEffect.Fire }));

            f.Add(EObstacle.Torch, () => new SimpleObstacleFactory(obsts["Torch"],
                "TorchUnlocked", new[] { EEffect.Fire }));

            f.Add(EObstacle.ZombieBrokenPipe, () => new SimpleObstacleFactory(obsts["ZombieBrokenPipe"],
                "ZombieBrokenPipe", new[] { EEffect.Water }));

            f.Add(EObstacle.Drone, () => new SimpleObstacleFactory(obsts["Drone"],
                "Drone"));

            f.Add(EObstacle.Helicopter, () => new SimpleObstacleFactory(obsts["Helicopter"],
                "HelicopterUnlocked"));

            f.Add(EObstacle.TripMine, () => new CustomAllocObstacleFactory(new TripMineAllocator(obsts["TripMine"]),
                EObstacle.TripMine, "TripMineUnlocked"));

            f.Add(EObstacle.GasCloud, () => new SimpleObstacleFactory(obsts["GasCloud"],
                "GasCloudUnlocked", new[] { EEffect.InvertedControls }));

            f.Add(EObstacle.RadioactiveCloud, () => new SimpleObstacleFactory(obsts["RadioactiveCloud"],
                "RadioactiveCloudUnlocked", new[] { EEffect.InvertedControls }));

            f.Add(EObstacle.QuantumBeamGun, () => new CustomAllocObstacleFactory(
                new LeftOrRightWholeAreaAllocator(obsts["QuantumBeamGun"]), EObstacle.QuantumBeamGun,
                "QuantumBeamGunUnlocked"));

            f.Add(EObstacle.CannonWithBombs, () => new CustomAllocObstacleFactory(
                new LeftOrRightWholeAreaAllocator(obsts["CannonWithBombs"]), EObstacle.CannonWithBombs,
                "CannonWithBombsUnlocked"));

            f.Add(EObstacle.PhysicsSpike, () => new SimpleObstacleFactory(obsts["PhysicsSpike"],
                "PhysicsSpikeUnlocked"));

            f.Add(EObstacle.Anchor, () => new SimpleObstacleFactory(obsts["Anchor"],
                "AnchorUnlocked", new[] { EEffect.Anchor }));

            f.Add(EObstacle.NavalMine, () => new CustomAllocObstacleFactory(new NavalMineAllocator(obsts["NavalMine"]),
                EObstacle.NavalMine,
                "NavalMineUnlocked"));

            f.Add(EObstacle.UpwardWaterCurrent, () => new SimpleObstacleFactory(obsts["UpwardWaterCurrent"],
                "UpwardWaterCurrentUnlocked"));

            f.Add(EObstacle.DownwardWaterCurrent, () => new SimpleObstacleFactory(obsts["DownwardWaterCurrent"],
                "DownwardWaterCurrentUnlocked"));

            f.Add(EObstacle.Shark, () => new SimpleObstacleFactory(obsts["Shark"],
                "SharkUnlocked"));

            // Switched variants get their inner factory from the table itself. This only works
            // because the lambda runs later, after _factories has been assigned; invoking it
            // during InitFactoryFactories would read a null field.
            f.Add(EObstacle.SwitchedTargetingLaser, () =>
            {       
                // Each call creates a separate TargetingLaser factory, so two switched lasers
                // never share a wrapped instance; all three switched kinds read the same "Button"
                // data entry for their switch.
                var laser = GetNewFactoryInstance(EObstacle.TargetingLaser);
                return new SwitchBasedObstacleFactory(EObstacle.SwitchedTargetingLaser, laser, obsts["Button"]);
            });

            f.Add(EObstacle.SwitchedQuantumBeamGun, () =>
            {
                var gun = GetNewFactoryInstance(EObstacle.QuantumBeamGun);
                return new SwitchBasedObstacleFactory(EObstacle.SwitchedQuantumBeamGun, gun, obsts["Button"]);
            });

            f.Add(EObstacle.SwitchedTeslaCoil, () => 
            {
                var tc = GetNewFactoryInstance(EObstacle.TeslaCoil);
                return new SwitchBasedObstacleFactory(EObstacle.SwitchedTeslaCoil, tc, obsts["Button"]);
            });

            //aquarium
            f.Add(EObstacle.Jellyfish, () => new CustomAllocObstacleFactory(new AnywhereAllocator(obsts["Jellyfish"]),
                EObstacle.Jellyfish, "HidingFish"));

            f.Add(EObstacle.ThiefJellyfish, () => new CustomAllocObstacleFactory(
                new AnywhereAllocator(obsts["ThiefJellyfish"]), EObstacle.ThiefJellyfish, "HidingFish"));

            // TappableSquid reads the "Squid" data entry, fills the fifth constructor slot with
            // its own name, and is keyed in CreateInLevelObstacle under TappableSquid, which
            // builds a Squid.
            f.Add(EObstacle.TappableSquid, () => new SimpleObstacleFactory(obsts["Squid"],
                "Squid", null, null, EObstacle.TappableSquid, null));

            f.Add(EObstacle.AquariumSpike, () => new SimpleObstacleFactory(obsts["AquariumSpike"],
                "AquariumSpikeUnlocked"));

            f.Add(EObstacle.SpinningFish, () => new SimpleObstacleFactory(obsts["SpinningFish"],
                "SpinningFishUnlocked"));

            f.Add(EObstacle.ClamWithPearl, () => new SimpleObstacleFactory(obsts["ClamWithPearl"],
                "ClamWithPearl"));

            // Tappable factories receive two names: their own key and the plain obstacle they are
            // based on. CreateInLevelObstacle lists no Tappable key except TappableSquid, so
            // building their in-level object through the base path requires InLevelObstacleName to
            // resolve to a listed name.
            f.Add(EObstacle.TappableJellyfish, () => new TappableObstacleFactory(EObstacle.TappableJellyfish,
                EObstacle.Jellyfish));

            f.Add(EObstacle.TappableThiefJellyfish, () => new TappableObstacleFactory(EObstacle.TappableThiefJellyfish,
                EObstacle.ThiefJellyfish));

            f.Add(EObstacle.TappableAquariumSpike, () => new TappableObstacleFactory(EObstacle.TappableAquariumSpike,
                EObstacle.AquariumSpike));

            f.Add(EObstacle.TappableShark, () => new TappableObstacleFactory(EObstacle.TappableShark,
                EObstacle.Shark));

            f.Add(EObstacle.TappableBarrier, () => new TappableObstacleFactory(EObstacle.TappableBarrier,
                EObstacle.Barrier));

            f.Add(EObstacle.TappableNavalMine, () => new TappableObstacleFactory(EObstacle.TappableNavalMine,
                EObstacle.NavalMine));

            f.Add(EObstacle.TappableSpinningFish, () => new TappableObstacleFactory(EObstacle.TappableSpinningFish,
                EObstacle.SpinningFish));

            f.Add(EObstacle.TappableAnchor, () => new TappableObstacleFactory(EObstacle.TappableAnchor,
                EObstacle.Anchor));

            f.Add(EObstacle.TappableRotatingSawInTheAir, () => new TappableObstacleFactory(EObstacle.TappableRotatingSawInTheAir,
                EObstacle.RotatingSawInTheAir));

            f.Add(EObstacle.TappableRotatingSawOnRail, () => new TappableObstacleFactory(EObstacle.TappableRotatingSawOnRail,
                EObstacle.RotatingSawOnRail));

            f.Add(EObstacle.TappableClamWithPearl, () => new TappableObstacleFactory(EObstacle.TappableClamWithPearl,
                EObstacle.ClamWithPearl));

            //ninja
            f.Add(EObstacle.SlashBombardment, () => new CustomAllocObstacleFactory(new SlashesAllocator(),
                EObstacle.SlashBombardment, "SlashBombardment"));

            // Shrine, EvilShrine and Pirate reuse ButcherAllocator with their own data entries, so
            // their placement goes through the same allocator class as Butcher.
            f.Add(EObstacle.Shrine, () => new CustomAllocObstacleFactory(new ButcherAllocator(obsts["Shrine"]),
                EObstacle.Shrine, "Shrine"));

            f.Add(EObstacle.EvilShrine, () => new CustomAllocObstacleFactory(new ButcherAllocator(obsts["EvilShrine"]),
                EObstacle.EvilShrine, "EvilShrine"));

            // Katana draws with the "SpinningMeatFan" texture and is built as a
            // SpinningMeatChopper in CreateInLevelObstacle.
            f.Add(EObstacle.Katana, () => new SimpleObstacleFactory(obsts["Katana"],
                "SpinningMeatFan"));

            f.Add(EObstacle.NotCurseNotThrower, () => new SimpleObstacleFactory(obsts["NotCurseNotThrower"],
                "lampion_red"));

            // Panda reads the "PandaHead" data entry rather than one keyed "Panda".
            f.Add(EObstacle.Panda, () => new SimpleObstacleFactory(obsts["PandaHead"],
                "PandaHead", null, null, EObstacle.Panda, null));

            f.Add(EObstacle.DojoSpike, () => new SimpleObstacleFactory(obsts["DojoSpike"],
                "DojoSpike"));

            f.Add(EObstacle.Pirate, () => new CustomAllocObstacleFactory(new ButcherAllocator(obsts["Pirate"]), 
                EObstacle.Pirate, "PirateIdle"));

            f.Add(EObstacle.Dragon, () => new SimpleObstacleFactory(obsts["Dragon"],
                "Dragon"));

            // The ninja tappables follow the same two-name pattern; TappableBootOnAStick and
            // TappableNotCurseNotThrower use it for obstacles outside that group.
            f.Add(EObstacle.TappableShrine, () => new TappableObstacleFactory(
                EObstacle.TappableShrine, EObstacle.Shrine));
            f.Add(EObstacle.TappableEvilShrine, () => new TappableObstacleFactory(
                EObstacle.TappableEvilShrine, EObstacle.EvilShrine));
            f.Add(EObstacle.TappableKatana, () => new TappableObstacleFactory(
                EObstacle.TappableKatana, EObstacle.Katana));
            f.Add(EObstacle.TappablePanda, () => new TappableObstacleFactory(
                EObstacle.TappablePanda, EObstacle.Panda));
            f.Add(EObstacle.TappableDojoSpike, () => new TappableObstacleFactory(
                EObstacle.TappableDojoSpike, EObstacle.DojoSpike));
            f.Add(EObstacle.TappablePirate, () => new TappableObstacleFactory(
                EObstacle.TappablePirate, EObstacle.Pirate));
            f.Add(EObstacle.TappableDragon, () => new TappableObstacleFactory(
                EObstacle.TappableDragon, EObstacle.Dragon));
            f.Add(EObstacle.TappableBootOnAStick, () => new TappableObstacleFactory(
                EObstacle.TappableBootOnAStick, EObstacle.BootOnAStick));
            f.Add(EObstacle.TappableNotCurseNotThrower, () => new TappableObstacleFactory(
                EObstacle.TappableNotCurseNotThrower, EObstacle.NotCurseNotThrower));

            // Nothing in this class adds to the table after it is returned to the static field.
            return f;
        }

        /// <summary>
        /// Looks up the builder and runs it, returning a new factory on every call. An EObstacle
        /// without an entry throws KeyNotFoundException from the dictionary indexer, and a missing
        /// data key inside the builder throws the same exception type.
        /// </summary>
        public static ObstacleFactory GetNewFactoryInstance(EObstacle obstacleName)
        {
            return _factories[obstacleName]();
        }

        /// <summary>
        /// Subclass constructors pass the unlock texture name up; it cannot be changed afterwards.
        /// </summary>
        public ObstacleFactory(string unlockTexName)
        {
            _unlockTexName = unlockTexName;
        }

        /// <summary>
        /// Stores the sheet, then loads every clip named by AnimationClips and registers it with
        /// the gameplay screen's renderer. With the default empty NoClips the loop body never runs,
        /// so the base call only sets SpriteSheet. For a factory that lists clips,
        /// GameComponents.Instance must already have a current content manager and gameplay screen.
        /// </summary>
        public virtual void LoadContent(ISpriteSheet spriteSheet)
        {
            SpriteSheet = spriteSheet;

            GameComponents gc = GameComponents.Instance;
            foreach (string clip in AnimationClips)
            {
                Jalnonor.Games.Motions.DataTypes.AnimationClip ac;
                // The asset path is the clip name prefixed with the Motions folder and a
                // backslash; the bare clip name, not the path, becomes the library key on the next
                // line.
                ac = gc.CurrentContentManager.Load<Jalnonor.Games.Motions.DataTypes.AnimationClip>("Motions\\" + clip);
                gc.GameplayScreen.AnimationsRenderer.AddToClipLibrary(clip, ac);
            }
        }

        /// <summary>
        /// Selects which runtime class CreateInLevelObstacle builds; by default it equals Name.
        /// </summary>
        public virtual EObstacle InLevelObstacleName { get { return Name; } }

        /// <summary>
        /// Not every value ends in "Unlocked": Barrier passes "BarrierLeft", and several entries
        /// pass the plain obstacle texture.
        /// </summary>
        public string UnlockTexName { get { return _unlockTexName; } }

        /// <summary>
        /// Returns the shared empty array unless a subclass overrides it.
        /// </summary>
        public virtual EEffect[] Effects { get { return NoEffects; } }

        /// <summary>
        /// Clip names loaded by LoadContent; empty by default, which makes LoadContent's loop a
        /// no-op.
        /// </summary>
        public virtual string[] AnimationClips { get { return NoClips; } }

        /// <summary>
        /// Creates the runtime object before searching for a placement, so an unlisted
        /// InLevelObstacleName throws ArgumentException even when the grid has no room. Allocation
        /// happens only after a placement is found, and the result is null when either the
        /// placement or its allocator results are missing.
        /// </summary>
        public virtual InLevelObstacle AddInLevel(ObstacleGrid grid, Random rand, BlockModule bm, float initialPhase)
        {
            InLevelObstacle ilo = CreateInLevelObstacle(InLevelObstacleName);
            ilo.Factory = this;
            // Name is the factory's Name, not InLevelObstacleName. For MilitarySpike,
            // CreateInLevelObstacle(MilitarySpike) builds a Spike, yet the obstacle still carries
            // MilitarySpike here.
            ilo.Name = Name;

            ObstaclePlacement op = FindObstaclePlacement(grid, rand);
            if (op != null)
            {
                // Reached only with a non-null placement; op.AllocatorResults is read only after
                // this call, in AddObstacleToBlockModule.
                op.Allocate();
            }
            else
            {
                // The in-level object created above is dropped here without being added to any
                // block module.
                return null;
            }

            return AddObstacleToBlockModule(bm, initialPhase, ilo, op);
        }

        /// <summary>
        /// Shared final step, also callable from subclasses with a placement of their own. It
        /// checks both op and op.AllocatorResults for null and returns null when either is missing.
        /// Otherwise it hands the results, block module and phase to the obstacle's own AddInLevel
        /// and returns that same instance.
        /// </summary>
        protected static InLevelObstacle AddObstacleToBlockModule(BlockModule bm, float initialPhase,
            InLevelObstacle ilo, ObstaclePlacement op)
        {
            if (op != null && op.AllocatorResults != null)
            {
                ilo.AddInLevel(op.AllocatorResults, bm, initialPhase);
                return ilo;
            }
            return null;
        }

        /// <summary>
        /// No-op unless overridden.
        /// </summary>
        public virtual void Reset() { }

        /// <summary>
        /// Maps a runtime name to a new obstacle object of the matching class. Several names share
        /// a class: Spike, MilitarySpike and DojoSpike all give Spike, Saw and SawInTheAir give
        /// Common.Saw, and Katana gives SpinningMeatChopper. Names absent from the switch, such as
        /// the Switched keys and the Tappable keys other than TappableSquid, reach the default
        /// branch.
        /// </summary>
        public static InLevelObstacle CreateInLevelObstacle(EObstacle name)
        {
            switch (name)
            {
                case EObstacle.MilitarySpike:
                    return new Spike();
                case EObstacle.Spike:
                    return new Spike();
                case EObstacle.Saw:
                    return new Common.Saw();
                case EObstacle.SawInTheAir:
                    return new Common.Saw();
                case EObstacle.RotatingSaw:
                    return new RotatingSaw();
                case EObstacle.RotatingSawInTheAir:
                    return new RotatingSaw();
                case EObstacle.BootOnAStick:
                    return new BootOnAStick();
                case EObstacle.FanInTheAir:
                    return new FanInTheAir();
                case EObstacle.Barrier:
                    return new Barrier();
                case EObstacle.AnimatedBarrier:
                    return new AnimatedBarrier();
                case EObstacle.SawOnRail:
                    return new SawOnRail();
                case EObstacle.RotatingSawOnRail:
                    return new RotatingSawOnRail();
                case EObstacle.TargetingLaser:
                    return new TargetingLaser();
                case EObstacle.RobotLauncher:
                    return new RobotLauncher();
                case EObstacle.BrokenPipe:
                    return new BrokenPipe();
                case EObstacle.Flamethrower:
                    return new Flamethrower();
                case EObstacle.SpinningMeatChopper:
                    return new SpinningMeatChopper();
                case EObstacle.Butcher:
                    return new Butcher();
                case EObstacle.Freezer:
                    return new Freezer();
                case EObstacle.CowMeat:
                    return new CowMeat();
                case EObstacle.CurseThrower:
                    return new CurseThrower();
                // The Ghost key builds a FollowingYouGhost.
                case EObstacle.Ghost:
                    return new FollowingYouGhost();
                case EObstacle.SpiderWeb:
                    return new SpiderWeb();
                case EObstacle.ZombieHand:
                    return new ZombieHand();
                case EObstacle.FlyingBat:
                    return new FlyingBat();
                case EObstacle.Witch:
                    return new Witch();
                case EObstacle.Bombardment:
                    return new Bombardment();
                case EObstacle.SniperCrosshair:
                    return new SniperCrosshair();
                case EObstacle.Darkness:
                    return new Darkness();
                case EObstacle.Pentagram:
                    return new Pentagram();
                case EObstacle.Singularity:
                    return new Singularity();
                case EObstacle.Wormhole:
                    return new Wormholes();
                case EObstacle.TeslaCoil:
                    return new TeslaCoil();
                case EObstacle.Forks:
                    return new Forks();
                case EObstacle.BucketOfOrgans:
                    return new BucketOfOrgans();
                case EObstacle.AntigravityField:
                    return new AntigravityField();
                case EObstacle.EnhancedGravityField:
                    return new EnhancedGravityField();
                case EObstacle.Torch:
                    return new Torch();
                case EObstacle.ZombieSpike:
                    return new ZombieSpike();
                case EObstacle.ZombieBrokenPipe:
                    return new ZombieBrokenPipe();
                case EObstacle.Helicopter:
                    return new Helicopter();
                case EObstacle.Drone:
                    return new Drone();
                case EObstacle.TripMine:
                    return new TripMine();
                case EObstacle.RadioactiveCloud:
                    return new RadioactiveCloud();
                case EObstacle.GasCloud:
                    return new GasCloud();
                case EObstacle.CannonWithBombs:
                    return new CannonWithBombs();
                case EObstacle.QuantumBeamGun:
                    return new QuantumBeamGun();
                case EObstacle.PhysicsSpike:
                    return new PhysicsSpike();
                // The only Tappable key in the switch; it builds a Squid.
                case EObstacle.TappableSquid:
                    return new Squid();
                case EObstacle.Anchor:
                    return new Anchor();
                case EObstacle.Jellyfish:
                    return new Jellyfish();
                case EObstacle.NavalMine:
                    return new NavalMine();
                case EObstacle.DownwardWaterCurrent:
                    return new DownwardWaterCurrent();
                case EObstacle.UpwardWaterCurrent:
                    return new UpwardWaterCurrent();
                case EObstacle.Shark:
                    return new Shark();
                case EObstacle.ClamWithPearl:
                    return new ClamWithPearl();
                case EObstacle.AquariumSpike:
                    return new AquariumSpike();
                case EObstacle.ThiefJellyfish:
                    return new ThiefJellyfish();
                case EObstacle.SpinningFish:
                    return new SpinningFish();
                    //ninja
                case EObstacle.SlashBombardment:
                    return new SlashBombardment();
                case EObstacle.Shrine:
                    return new Shrine();
                case EObstacle.EvilShrine:
                    return new EvilShrine();
                case EObstacle.Katana:
                    return new SpinningMeatChopper();
                case EObstacle.Panda:
                    return new Panda();
                case EObstacle.DojoSpike:
                    return new Spike();
                case EObstacle.Pirate:
                    return new Pirate();
                case EObstacle.NotCurseNotThrower:
                    return new NotCurseNotThrower();
                case EObstacle.Dragon:
                    return new Dragon();
                // Any unlisted name, including CemeteryChopper and MilitaryChopper, ends here with
                // ArgumentException; AddInLevel does not catch it.
                default:
                    throw new ArgumentException("No such obstacle listed.");
            }
        }
    }
}
