/*
 * Lists the obstacle kinds, grouped under laboratory-theme comments. No member has an explicit
 * value, so each takes its position in declaration order starting at zero. Inserting or moving a
 * member therefore changes the number of every member after it, which matters wherever these
 * values are stored or compared as integers.
 */
namespace Chicken
{
    public enum EObstacle
    {
        //EObstacle.BASIC
        PhysicsSpike,       //For physics test submap

        //EObstacle.HATCHERY
        AnimatedBarrier,

        //EObstacle.BUTCHERY
        CannonWithBombs,
        QuantumBeamGun,
        RadioactiveCloud,

        GasCloud,

        //EObstacle.SEWER
        BucketOfOrgans,     //TUT
        Helicopter,         //TUT
        ZombieBrokenPipe,
        ZombieSpike,
        Torch,
        FlyingBat,
        ZombieHand,
        SpiderWeb,          //TUT
        CurseThrower,
        Freezer,

        //EObstacle.BUTCHERY
        Butcher,
        CowMeat,

        //Hazmat Dippen Dally (HDD)
        Flamethrower,
        BrokenPipe,

        //EObstacle.MECHANOID
        Barrier,
        Saw,
        Spike,
        Forks,
        BootOnAStick,
        FanInTheAir,
        SawOnRail,          //TUT
        TargetingLaser,     //TUT
        RobotLauncher,  

        //EVENT OBSTACLE
        SpinningMeatChopper,    //TUT

        //SOLDIER
        Ghost,
        Witch,
        Bombardment,
        Singularity, //TUT
        SniperCrosshair, // was sniper
        Wormhole,
        Darkness,
        Pentagram,
        TeslaCoil,

        //PHYSICS
        AntigravityField,
        EnhancedGravityField, // TUT
        Drone,
        TripMine, //TUT
        SwitchedTargetingLaser,
        SwitchedQuantumBeamGun,
        SwitchedTeslaCoil,

        //BUTCHERY
        SawInTheAir,
        RotatingSaw,
        RotatingSawInTheAir,

         //HDD
        MilitarySpike,

        RotatingSawOnRail,
        CemeteryChopper,
        MilitaryChopper,

        //EObstacle.AQUARIUM
        Anchor,
        Jellyfish,
        TappableJellyfish,
        NavalMine,
        DownwardWaterCurrent,
        UpwardWaterCurrent,
        Shark,
        AquariumSpike,
        BlowfishOnALeash,
        ClamWithPearl,
        ThiefJellyfish,
        SpinningFish,

        /// <summary>
        /// Tappable forms of aquarium obstacles and of some earlier ones, each a separate member
        /// with its own value.
        /// </summary>
        TappableThiefJellyfish,
        TappableShark,
        TappableAquariumSpike,
        TappableBarrier,
        TappableNavalMine,
        TappableSpinningFish,
        TappableAnchor,
        TappableSquid,
        TappableRotatingSawInTheAir,
        TappableRotatingSawOnRail,
        TappableClamWithPearl,

        //EObstacle.NINJA
        SlashBombardment,
        Shrine,
        EvilShrine,
        Katana,
        NotCurseNotThrower,
        Panda,
        DojoSpike,
        Pirate,
        Dragon,

        /// <summary>
        /// Tappable forms of the ninja obstacles listed just above, in the same order.
        /// </summary>
        TappableShrine,
        TappableEvilShrine,
        TappableKatana,
        TappableNotCurseNotThrower,
        TappablePanda,
        TappableDojoSpike,
        TappablePirate,
        TappableDragon,

        /// <summary>
        /// Being last, it has the highest value; members added after it leave every earlier value
        /// unchanged.
        /// </summary>
        TappableBootOnAStick,
    }
}
