/*
 * Static factories on the partial CampaignConstants class, one per ninja-themed level, each
 * building a new ExperimentConstants from literal data. Every factory follows the same recipe. It
 * builds an array of ChunkConstants, sets a showTapIndicator flag to false, optionally builds an
 * array of EEffect values, and builds a list of ObstacleSettings and a list of
 * CollectibleSettings. These go to the ExperimentConstants constructor in that order, with null as
 * the last argument. The factories share no state and need no call order; each call allocates new
 * arrays and lists, so a caller that edits the returned collections leaves the next call's result
 * unchanged. Levels differ in chunk count and values, effects, which obstacles and collectibles
 * they list, and the numbers passed to the settings constructors.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Modules;

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// Builds the warm-up level: five chunks, null in place of an effects array, seven
        /// obstacles and five collectibles.
        /// </summary>
        public static ExperimentConstants NinjaWarmUp()
        {
            // The first ChunkConstants value steps from 14 in the first three chunks to 17 in the
            // last two; the other six values are identical across all five chunks.
            var chunks = new[]
                              {
                                  new ChunkConstants(14, 5, 4, 9, 0, 1, 5),
                                  new ChunkConstants(14, 5, 4, 9, 0, 1, 5),
                                  new ChunkConstants(14, 5, 4, 9, 0, 1, 5),
                                  new ChunkConstants(17, 5, 4, 9, 0, 1, 5),
                                  new ChunkConstants(17, 5, 4, 9, 0, 1, 5),
                              };

            // Kept as a named local so the constructor call reads the same in every factory; every
            // level in this file passes false.
            var showTapIndicator = false;

            // Only the second ObstacleSettings value varies here, from 70 for RotatingSaw to 200
            // for RotatingSawOnRail; the remaining three values are 100, 10 and 0 for each entry.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 120, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 70, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10, 0)
                                };

            // NinjaMask is the lone entry whose fourth value is 10 rather than -10; all five pass
            // true as the last argument.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedDown, 70, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 70, 100, -10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true)
                                   };

            // Null sits in the effects position, where later levels pass an array, so
            // ExperimentConstants receives no effects collection at all for this level.
            return new ExperimentConstants(chunks, showTapIndicator, null, obstacles, collectibles, null);
        }

        /// <summary>
        /// Same shape as NinjaWarmUp with null effects, but the chunks use different values, Pirate
        /// joins the obstacles, and SuperNinjaChicken takes the place Indestructoid had among the
        /// collectibles.
        /// </summary>
        public static ExperimentConstants NinjaDestroyStuff()
        {
            // The first value climbs 10, 14, 14, 17, 17, while the other positions stay at 4, 8,
            // 10, 0, 1, 5 in every chunk.
            var chunks = new[]
                              {
                                  new ChunkConstants(10, 4, 8, 10, 0, 1, 5),
                                  new ChunkConstants(14, 4, 8, 10, 0, 1, 5),
                                  new ChunkConstants(14, 4, 8, 10, 0, 1, 5),
                                  new ChunkConstants(17, 4, 8, 10, 0, 1, 5),
                                  new ChunkConstants(17, 4, 8, 10, 0, 1, 5),
                              };

            var showTapIndicator = false;

            // Compared with the warm-up list, DojoSpike drops from 100 to 70 in the second
            // position, and Pirate is added with 230, the largest value in this list.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 120, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 70, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 70, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 230, 100, 10, 0)
                                };

            // SuperNinjaChicken's second value of 450 is the largest here, while SpeedDown drops
            // to 30 and SpeedUp rises to 100 relative to the warm-up level.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.CornMagnet, 70, 100, -10, true), 
                                       new CollectibleSettings(ECollectible.SpeedDown, 30, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SuperNinjaChicken, 450, 100, -10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true)
                                   };

            // Effects are again null; the obstacle and collectible lists are handed over as built
            // above.
            return new ExperimentConstants(chunks, showTapIndicator, null, obstacles, collectibles, null);
        }

        /// <summary>
        /// First factory to pass an effects array; it also trims the collectibles down to Origami
        /// and HypnoSensei.
        /// </summary>
        public static ExperimentConstants NinjaTraining()
        {
            // Four chunks share 17 as their first value and the fifth raises it to 20; the fourth
            // value is 8 in all of them.
            var chunks = new[]
                              {
                                  new ChunkConstants(17, 4, 4, 8, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 8, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 8, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 8, 0, 1, 5),
                                  new ChunkConstants(20, 4, 4, 8, 0, 1, 5),
                              };

            var showTapIndicator = false;

            // A one-element EEffect array, passed to ExperimentConstants in the third argument
            // position.
            var effects = new[]
                              {
                                  EEffect.SmokeCloud, // smoke cloud
                              };

            // Adds Dragon (250) and SlashBombardment (150) to the earlier roster, while Barrier
            // falls to 60 and Katana rises to 200 in the second position.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 60, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 70, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 70, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Dragon, 250, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 150, 100, 10, 0),
                                };

            // Only two collectibles: Origami with -10 and HypnoSensei with 10 in the fourth
            // position.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.Origami, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true),
                                   };

            // Effects are passed here instead of null, the first factory in the file to do so.
            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Level with four chunks rather than five, SuperNinjaChicken as its only effect, and Panda
        /// given a second value far above every other obstacle.
        /// </summary>
        public static ExperimentConstants AvoidKillingPandas()
        {
            // The first and fourth values change from chunk to chunk as 10/12, 14/15, 17/15,
            // 20/17, while the second and third stay at 8.
            var chunks = new[]
                              {
                                  new ChunkConstants(10, 8, 8, 12, 0, 1, 5),
                                  new ChunkConstants(14, 8, 8, 15, 0, 1, 5),
                                  new ChunkConstants(17, 8, 8, 15, 0, 1, 5),
                                  new ChunkConstants(20, 8, 8, 17, 0, 1, 5)
                              };

            var showTapIndicator = false;

            var effects = new[]
                              {
                                  EEffect.SuperNinjaChicken, // SuperNinjaChicken
                              };

            // Panda's 1000 is ten times the 100 that most entries here use, and five times the 200
            // given to RotatingSaw and RotatingSawOnRail.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Panda, 1000, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Dragon, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 100, 100, 10, 0),
                                };

            // Antidote is the only entry below 100 in the second position, at 30; HypnoSensei and
            // NinjaMask carry 10 in the fourth position where the rest carry -10.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Antidote, 30, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SmokeCloud, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true)
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Passes an empty effects array instead of null, so ExperimentConstants gets a collection
        /// with zero entries rather than none.
        /// </summary>
        public static ExperimentConstants Lampjohns()
        {
            // The third value is 0 in every chunk here, where earlier levels use 4 or 8; the first
            // value runs 17, 20, 20, 20, 24.
            var chunks = new[]
                              {
                                  new ChunkConstants(17, 4, 0, 10, 0, 1, 5),
                                  new ChunkConstants(20, 4, 0, 10, 0, 1, 5),
                                  new ChunkConstants(20, 4, 0, 10, 0, 1, 5),
                                  new ChunkConstants(20, 4, 0, 10, 0, 1, 5),
                                  new ChunkConstants(24, 4, 0, 10, 0, 1, 5),
                              };

            var showTapIndicator = false;

            // Typed explicitly as EEffect[] because C# cannot infer an array type from an empty
            // initializer.
            var effects = new EEffect[] { };

            // NotCurseNotThrower first appears in this roster with 500, the largest value in the
            // list, while Panda is cut to 50.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Dragon, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.NotCurseNotThrower, 500, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Panda, 50, 100, 10, 0),
                                };

            // SuperNinjaChicken and SmokeCloud share the top value of 150, and SpeedDown and
            // SpeedUp are both halved to 50 compared with AvoidKillingPandas.
            var collectibles = new List<CollectibleSettings>
                                   {            
                                       new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedDown, 50, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 50, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Antidote, 30, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SuperNinjaChicken, 150, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SmokeCloud, 150, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true)                                   
,new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true)
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Introduces the Shrine and EvilShrine obstacles, alongside an effects array holding
        /// EvilSpirits and Antidote.
        /// </summary>
        public static ExperimentConstants PrayToTheShrines()
        {
            // The first value is 14 for the opening chunk and 17 for the other four; the rest stay
            // at 4, 4, 10, 0, 1, 5.
            var chunks = new[]
                              {
                                  new ChunkConstants(14, 4, 4, 10, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 10, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 10, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 10, 0, 1, 5),
                                  new ChunkConstants(17, 4, 4, 10, 0, 1, 5),
                              };

            var showTapIndicator = false;

            // Two effects, EvilSpirits then Antidote; Antidote also appears among the collectibles
            // below.
            var effects = new[]
                              {
                                  EEffect.EvilSpirits,
                                  EEffect.Antidote
                              };

            // Fourteen entries, the largest roster up to this point in the file; EvilShrine's 400
            // is well above Shrine's 120.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 50, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.NotCurseNotThrower, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Panda, 50, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 80, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Dragon, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Shrine, 120, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.EvilShrine, 400, 100, 10, 0),
                                };

            // SmokeCloud and SuperNinjaChicken share the top value of 200; Antidote is raised to
            // 100 here, from the 30 used in the two levels before it.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Antidote, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SmokeCloud, 200, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SuperNinjaChicken, 200, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true)
                                    
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Four-chunk level with EvilSpirits as its only effect and a different sixth chunk value
        /// from the seven-argument chunks elsewhere.
        /// </summary>
        public static ExperimentConstants NinjaTimeAttack()
        {
            // The .75f literal shows that the sixth ChunkConstants parameter takes a float; every
            // other seven-argument chunk in the file passes 1 there, and the second value 7 and
            // fourth value 15 also differ from earlier levels.
            var chunks = new[]
                              {
                                  new ChunkConstants(17, 7, 4, 15, 0, .75f, 5),
                                  new ChunkConstants(17, 7, 4, 15, 0, .75f, 5),
                                  new ChunkConstants(20, 7, 4, 15, 0, .75f, 5),
                                  new ChunkConstants(20, 7, 4, 15, 0, .75f, 5)
                              };

            var showTapIndicator = false;

            // EvilSpirits without Antidote, unlike PrayToTheShrines.
            var effects = new[] { EEffect.EvilSpirits, };

            // The same fourteen obstacles as PrayToTheShrines in a different order, with Barrier
            // and RotatingSaw raised to 200 and both Shrine and EvilShrine at 100.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Dragon, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.NotCurseNotThrower, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Panda, 50, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Shrine, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.EvilShrine, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10, 0),
                                };

            // SuperNinjaChicken drops to 20, the smallest value in this list, while CornMagnet and
            // HypnoSensei sit at 75.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.CornMagnet, 75, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Antidote, 30, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SmokeCloud, 150, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 75, 100, 10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.SuperNinjaChicken, 20, 100, -10, true)
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// The only factory here that calls the shorter ChunkConstants and ObstacleSettings
        /// constructors, leaving out the trailing values the other factories spell out.
        /// </summary>
        public static ExperimentConstants NinjaCollectTokens()
        {
            // Each chunk gives four values; the rest come from whatever overload or default
            // parameters ChunkConstants defines, so editing those changes this level but not the
            // others.
            var chunks = new[]
                              {
                                  new ChunkConstants(15, 4, 4, 15),
                                  new ChunkConstants(15, 4, 4, 15),
                                  new ChunkConstants(15, 4, 4, 15),
                                  new ChunkConstants(17, 4, 4, 15)
                              };

            var showTapIndicator = false;

            var effects = new[] { EEffect.EvilSpirits, };

            // Three-argument ObstacleSettings, leaving out the final 0 that every other obstacle
            // entry in the file passes; the second value ranges from 100 to 200.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.Katana, 200, 100, 10),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.NotCurseNotThrower, 150, 100, 10),
                                    new ObstacleSettings(EObstacle.Pirate, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.Panda, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 140, 100, 10),
                                    new ObstacleSettings(EObstacle.Dragon, 200, 100, 10),
                                    new ObstacleSettings(EObstacle.Shrine, 100, 100, 10),
                                    new ObstacleSettings(EObstacle.EvilShrine, 120, 100, 10)
                                };

            // Token, new in this level, gets 500, five times the 100 that most entries here use.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.CornMagnet, 90, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Antidote, 30, 100, -10, true),
                                       new CollectibleSettings(ECollectible.SmokeCloud, 150, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.SuperNinjaChicken, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Token, 500, 100, -10, true),
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Single-chunk level whose fourth chunk value of 30 is the largest in the file.
        /// </summary>
        public static ExperimentConstants NinjaExtraCareful()
        {
            // With one chunk in the array, every chunk of this level takes the same settings.
            var chunks = new[]
                              {
                                  new ChunkConstants(17, 4, 4, 30, 0, 1, 5),
                              };

            var showTapIndicator = false;

            // The same two effects as PrayToTheShrines, declared inline.
            var effects = new[] { EEffect.EvilSpirits, EEffect.Antidote };

            // Matches the PrayToTheShrines roster except that Panda rises from 50 to 100 and
            // Shrine and EvilShrine both drop to 100.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.Barrier, 50, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.NotCurseNotThrower, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Panda, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Pirate, 80, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Katana, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.SlashBombardment, 150, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Dragon, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.Shrine, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.EvilShrine, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.DojoSpike, 100, 100, 10, 0),
                                };

            // Four collectibles only; Token at 20 is the lowest, while SmokeCloud, HypnoSensei and
            // NinjaMask share 100.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.SmokeCloud, 100, 100, -10, true),
                                       new CollectibleSettings(ECollectible.Token, 20, 100, -10, true),
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true)
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }

        /// <summary>
        /// Every obstacle here is a Tappable variant, paired with the SuperNinjaChicken,
        /// DeathFinger and CornMagnet effects, while showTapIndicator stays false as in every
        /// level.
        /// </summary>
        public static ExperimentConstants NinjaMayhem()
        {
            // Five identical chunks with a first value of 30, the highest in the file, and a third
            // value of 0 as in Lampjohns.
            var chunks = new[]
                              {
                                  new ChunkConstants(30, 4, 0, 8, 0, 1, 5),
                                  new ChunkConstants(30, 4, 0, 8, 0, 1, 5),
                                  new ChunkConstants(30, 4, 0, 8, 0, 1, 5),
                                  new ChunkConstants(30, 4, 0, 8, 0, 1, 5),
                                  new ChunkConstants(30, 4, 0, 8, 0, 1, 5),
                              };

            var showTapIndicator = false;

            var effects = new[] { EEffect.SuperNinjaChicken, EEffect.DeathFinger, EEffect.CornMagnet };

            // Twelve Tappable obstacles; TappablePanda's 300 is the largest value, and the plain
            // RotatingSaw has no Tappable entry in this list.
            var obstacles = new List<ObstacleSettings>
                                {
                                    new ObstacleSettings(EObstacle.TappableBarrier, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableBootOnAStick, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappablePanda, 300, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappablePirate, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableKatana, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableDragon, 200, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableDojoSpike, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableShrine, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableEvilShrine, 100, 100, 10, 0),
                                    new ObstacleSettings(EObstacle.TappableNotCurseNotThrower, 100, 100, 10, 0),
                                };

            // Token carries 10 in the fourth position here, whereas every other Token entry in the
            // file uses -10.
            var collectibles = new List<CollectibleSettings>
                                   {
                                       new CollectibleSettings(ECollectible.HypnoSensei, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.NinjaMask, 100, 100, 10, true),
                                       new CollectibleSettings(ECollectible.Token, 100, 100, 10, true),
                                   };

            return new ExperimentConstants(chunks, showTapIndicator, effects, obstacles, collectibles, null);
        }
    }
}
