namespace Chicken
{
    // naming: (Spawn)(Param1/Method)(Param2)(Type)(ObstacleSpecificSettings)
    // Add: # to avoid conflicts | Dash between words
    // eg: BarrierSawsSyncHorizontal


    //Ensures that the Id value for LevelModules is defined on one spot only and avoids duplication
    public enum EModule
    {
        // BASIC
        BoringModule = 0,
        /// <summary>
        /// Each trailing number is the member's implicit value, counting from BoringModule = 0.
        /// </summary>
        BarrierSawsSyncVertical, // H = 1
        BarrierSawsSyncOblique, // H = 2

        SpinningMeatChopperSyncVertical, // 3 
        SpinningMeatChopperSyncOblique, // 4 

        SawOnRailsSyncOblique, // 5
        SawOnRailsSyncVertical, // 6


        // Cannons, CannonBalls, 

        OneCannon, // 7  uses VARIABLE,

        // one butcher moving his knife (no need for an ID  since we have it covered
        OneButcher,//8 

        // AI
        RandomObstaclesAndCollectibles, //9

        // no id needed, left the comment since we need an id if we use it
        TryAvoidSausage, // 10

        // good for enemies (note that it doesn't have enough space for collectibles)
        SyncQuadBarrier, // 11  used VARIABLE
        SyncQuadSawOnRail, // 12  used VARIABLE

        // all the spinning cleaver like objects spinning all into the same direction 
        /*   Spinning meat cleaver
                * Rotating saw in the air
                * rotating saw on the rail
                *
                * Note, I suggest using a different layout than the Level 8 one, since just going
                * left or right doesn't work (too easy to get caught in between
                * 
                * I suggest giving the OnRail saw a radius of 1.3, 
                * SetSpinning(radius,speed,elementsPerCircle,wrapOffset
        */
        SyncWithSpinningCleaver, // 13

        // the GameConfig via offgame will simply return true / false when checking whether
        // they are the same, which is a complete silly solution
        TestWidth, // 14
        /// <summary>
        /// The test modules sit mid-enum, so removing or inserting one renumbers every later
        /// module, including the trial ones.
        /// </summary>
        TestCornMagnet, // 15
        TestMeatChoppers, // 16
        TestDeflectionShield, // 17 
        TestFreezer, // 18
        TestParasiteWorm,// 19
        TestPhase, // 20

        TestFSM, // 21


        /// <summary>
        /// Numbering continues unbroken after the test modules, so GreuceanuHorizontal is 22.
        /// </summary>
        GreuceanuHorizontal, //22
        SyncDualSawOnRail, //23
        SyncDualBarrierAntiphase, //24
        SyncDualBarrier, //25
        

        LeftWalledTripMines, //26
        RightWalledTripMines, //27
        BarrierWithPadding, //28
        BarrierWithPadding2, //29
        AlternatingTripMines1, //30
        AlternatingTripMines2, //31

        TrialIndestructoidGauntlet, //32
        /// <summary>
        /// This is the last member; appending after it keeps all existing ids unchanged.
        /// </summary>
        TrialCornMagnetGauntlet     //33
    }
}
