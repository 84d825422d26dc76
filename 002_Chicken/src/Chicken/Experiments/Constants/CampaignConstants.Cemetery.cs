/*
 * Builds the ExperimentConstants for a group of cemetery experiments, with one static factory per
 * experiment in this part of the partial CampaignConstants class. Each factory assembles the same
 * pieces in the same order and passes them to an ExperimentConstants constructor: an array of four
 * or five ChunkConstants, a horizontal-scroll flag, an effect array or null, a list of
 * ObstacleSettings and a list of CollectibleSettings. Some factories add an empty
 * Dictionary<EModule, ModuleSettings> as a sixth argument, and the others use the five-argument
 * form. The methods share no state, and every call allocates its own arrays and lists, so two
 * calls never share these collections. The experiments differ mainly in which obstacle and
 * collectible types are listed and in the first numeric argument of each setting.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Modules;

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {

        /// <summary>
        /// Builds the first cemetery experiment from four chunks, ten obstacle types and six
        /// collectible types. It passes no effect array and no module dictionary to
        /// ExperimentConstants.
        /// </summary>
        public static ExperimentConstants IsChickenAfraidOfCemeteries()
        {
            // The first value climbs 9, 10, 11, 12 and the fourth goes 9, 10, 12, 12, but the
            // third falls from 8 to 7 after the first entry, so these columns do not move
            // together. The last three values are 0, 1, 5 in every ChunkConstants built in this
            // file.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 9, 6, 8, 9, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 8, 7, 10, 0, 1, 5 ),
                                                                 new ChunkConstants( 11, 8, 7, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 12, 8, 7, 12, 0, 1, 5 ) };

            // This flag is false in every factory here and goes through unchanged as the second
            // constructor argument.
            bool bHorzScroll = false;

            // Ghost (200) and ZombieHand (300) are the only entries whose first value is not 100.
            // The remaining arguments 100, 10, 0, true are identical across all ten entries, and
            // each EObstacle value appears once.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                            { 
                                                              new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.ZombieSpike, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.Darkness, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.Barrier, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.SpiderWeb, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.Ghost, 200 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.ZombieHand, 300 , 100, 10, 0, true)
                                                            };



            // The list is filled with Add calls instead of an initializer, so entries land in the
            // order the lines run.
            List<CollectibleSettings> listCollectiblesSettings = new List<CollectibleSettings>();
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ) );
            // In this file the fourth argument is -10 for most collectibles and 10 for Lantern,
            // Poison, FrankenCorn, HypnoChicken and FrankenCornCorn. In this list Lantern is the
            // only one with 10.
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.Lantern, 100, 100, 10, true, false ) );
            // Antidote gets 50 against 100 for the other five types. It keeps that lower value in
            // six of the nine factories here.
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.Antidote, 50, 100, -10, true, false ) );

            // Passes null for the effects, where several later factories pass an empty EEffect
            // array, and uses the five-argument constructor, so no module dictionary is supplied.
            return new ExperimentConstants( chunkArray, bHorzScroll, null, listObstacleSettings, listCollectiblesSettings  );
        }

        /// <summary>
        /// Builds the thieves experiment from four chunks, eight obstacle types and six collectible
        /// types. FlyingBat gets 700, the largest first value in any obstacle list in this file.
        /// </summary>
        public static ExperimentConstants CanChickenAvoidThieves()
        {
            // The first value goes 10, 13, 15, 15, while the second, third and fourth stay 5, 6,
            // 12 in every entry. Only the first column changes across these chunks.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 5, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 13, 5, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 5, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 5, 6, 12, 0, 1, 5 )};

            // False here too, matching every other factory.
            bool bHorzScroll = false;

            // FlyingBat first appears here, with 700 and a third value of 7 instead of 10.
            // RotatingSaw and Barrier carry 300. ZombieSpike, Darkness and RotatingSawInTheAir are
            // left out, unlike the list in the previous experiment.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                            { 
                                                              new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.RotatingSaw, 300, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.Barrier, 300, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.SpiderWeb, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.Ghost, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.ZombieHand, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.FlyingBat, 700 , 100, 7, 0, true),
                                                            };



            // These are the same six collectible types as the previous experiment, but
            // Indestructoid drops to 50 and Lantern moves from fifth to last place. Antidote stays
            // at 50.
            List<CollectibleSettings> listCollectiblesSettings = new List<CollectibleSettings>();
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.Indestructoid, 50, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.Antidote, 50, 100, -10, true, false ) );
            listCollectiblesSettings.Add( new CollectibleSettings( ECollectible.Lantern, 100, 100, 10, true, false ) );

            // Like the previous return, this passes null effects and calls the five-argument
            // constructor.
            return new ExperimentConstants( chunkArray, bHorzScroll, null, listObstacleSettings, listCollectiblesSettings );
        }

        /// <summary>
        /// Builds the witch experiment from five chunks, twelve obstacle types ending with Witch
        /// and six collectible types. It calls the six-argument constructor with an empty effect
        /// array and an empty module dictionary.
        /// </summary>
        public static ExperimentConstants CanChickenAvoidWitches()
        {
            // The first value is 10 for three chunks, then 15 for two. The third steps 6, 6, 7, 8,
            // 8, while the second stays 6 and the fourth stays 13.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 6, 13, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 6, 13, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 7, 13, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 6, 8, 13, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 6, 8, 13, 0, 1, 5 ) };

            // False, as in the other factories.
            bool bHorzScroll = false;

            // The collection initializer gives a zero-length EEffect[], not null, unlike the two
            // factories above.
            EEffect[] eArray = { };
            // This holds the ten types of the first experiment plus FlyingBat and Witch. Witch
            // gets 500, Barrier and SpiderWeb 300, and every other entry 100. The blank lines
            // inside the initializer only group entries and do not change the list.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                            { 
                                                              new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.ZombieSpike, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.Darkness, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                            
                                                              new ObstacleSettings ( EObstacle.Barrier, 300, 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.SpiderWeb, 300 , 100, 10, 0, true),
                            
                                                              new ObstacleSettings ( EObstacle.Ghost, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.ZombieHand, 100 , 100, 10, 0, true),
                                                              new ObstacleSettings ( EObstacle.FlyingBat, 100 , 100, 10, 0, true),
                            
                                                              new ObstacleSettings ( EObstacle.Witch, 500 , 100, 10, 0, true) };

            // The collectible list is built inline, so it exists only as this constructor
            // argument. Its six types match the first experiment, all at 100 except Antidote at
            // 50. The trailing empty Dictionary<EModule, ModuleSettings> selects the six-argument
            // constructor.
            return new ExperimentConstants( chunkArray,
                                             bHorzScroll, eArray, listObstacleSettings,
                                             new List<CollectibleSettings>{ 
                                                 new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.Lantern, 100, 100, 10, true, false ), 
                                                 new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ) , 
                                                 new CollectibleSettings( ECollectible.Antidote, 50, 100, -10, true, false ) },  new Dictionary<EModule, ModuleSettings>() );
        }

        /// <summary>
        /// Builds an experiment from four chunks and twelve obstacle types. Its collectible list is
        /// the first in the file to include HolyCross, at 400.
        /// </summary>
        public static ExperimentConstants WhoYouGonnaCall()
        {
            // The second and third values stay 6 and 6. The first goes 10, 10, 13, 14 and the
            // fourth 10, 12, 13, 14, so both read 14 in the last chunk.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 6, 10, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 13, 6, 6, 13, 0, 1, 5 ),
                                                                 new ChunkConstants( 14, 6, 6, 14, 0, 1, 5 ) };

            bool bHorzScroll = false;

            // An empty effect array, passed as the third constructor argument.
            EEffect[] eArray = { };

            // The fifth value splits this list. It is 100 for SpiderWeb, ZombieHand, Barrier,
            // ZombieSpike, Darkness, Ghost, FlyingBat and Witch, and 0 for RotatingSawOnRail,
            // CemeteryChopper, RotatingSaw and RotatingSawInTheAir, whereas the three earlier
            // factories use 0 throughout. Ghost, FlyingBat and Witch carry 400, and
            // RotatingSawOnRail and Barrier carry 300.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> {
                                                             new ObstacleSettings ( EObstacle.RotatingSawOnRail, 300 , 100, 10, 0, true),
                                                             new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                             new ObstacleSettings ( EObstacle.SpiderWeb, 100, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.ZombieHand, 100, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.Barrier, 300, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.ZombieSpike, 100, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.Darkness, 100, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.Ghost, 400, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.FlyingBat, 400, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.Witch, 400, 100, 10, 100, true ),
                                                             new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                                                             new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 100 , 100, 10, 0, true)
                                                             };

            // This inline list holds seven collectible types. HolyCross gets 400 with -10 in the
            // fourth position, and Antidote stays at 50.
            return new ExperimentConstants( chunkArray,
                bHorzScroll, eArray, listObstacleSettings, new List<CollectibleSettings> {
                                                new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ),
                                                new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ),
                                                new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ),
                                                new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ),
                                                new CollectibleSettings( ECollectible.Lantern, 100, 100, 10, true, false ),
                                                new CollectibleSettings( ECollectible.HolyCross, 400, 100, -10, true , false ),
                                                new CollectibleSettings( ECollectible.Antidote, 50, 100, -10, true, false ) }, new Dictionary<EModule, ModuleSettings>() );
        }

        /// <summary>
        /// Builds the fire experiment from five chunks, eleven obstacle types including Torch,
        /// Pentagram and ZombieBrokenPipe, and seven collectible types. It uses the five-argument
        /// constructor with null effects.
        /// </summary>
        public static ExperimentConstants IsChickenAfraidOfFire()
        {
            // The second, third and fourth values are 6, 6, 12 in all five entries. Only the first
            // changes: 10 for three chunks, then 15 for two.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 6, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 6, 6, 12, 0, 1, 5 ) };
            // False, as in every factory here.
            bool bHorzScroll = false;

            // Torch carries 600, the highest value in this list, and Pentagram and
            // ZombieBrokenPipe carry 200. RotatingSaw's third value is 8 instead of 10.
            // ZombieSpike, Darkness, Ghost and FlyingBat, present in the previous experiment, are
            // absent.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                              {
                                                                new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.SpiderWeb, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieHand, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Barrier, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Witch, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 8, 0, true),
                                                                new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.Torch, 600, 100, 10, 0, true ),
                                                                new ObstacleSettings ( EObstacle.Pentagram, 200, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.ZombieBrokenPipe, 200, 100, 10, 0, true )
                                                                 };


            // CornMagnet rises to 150, its highest value in the file. HolyCross drops back to 100
            // from the 400 it had in the previous experiment.
            List<CollectibleSettings> listCollectiblesSettings = new List<CollectibleSettings>{ 
                                                 new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.CornMagnet, 150, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.HolyCross, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.Lantern, 100, 100, 10, true, false ), 
                                                 new CollectibleSettings( ECollectible.Antidote, 50, 100, -10, true, false ) };

            // Passes null effects and no module dictionary, like the first two factories.
            return new ExperimentConstants( chunkArray,
                bHorzScroll, null, listObstacleSettings, listCollectiblesSettings );
        }

        /// <summary>
        /// Builds an experiment from five chunks, fourteen obstacle types (every type used in this
        /// file except ZombieSpike) and seven collectible types. It calls the six-argument
        /// constructor.
        /// </summary>
        public static ExperimentConstants CemeteryPopcorn()
        {
            // The fourth value steps 12, 13, 14, 15, 15, while the first is 10, 10, 10, 15, 15.
            // The second and third stay 6.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 6, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 6, 13, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 6, 6, 14, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 6, 6, 15, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 6, 6, 15, 0, 1, 5 ) };
            bool bHorzScroll = false;

            // An empty effect array again, not null.
            EEffect[] eArray = { };

            // Torch at 500 and ZombieBrokenPipe at 300 lead this list, Pentagram has 200, and
            // Darkness and Ghost drop to 50. The fifth value is 100 for SpiderWeb through Witch
            // and 0 for the saws, the chopper, Torch, Pentagram and the pipe.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                              {
                                                                new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.SpiderWeb, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieHand, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Barrier, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Darkness, 50, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Ghost, 50, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.FlyingBat, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Witch, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.Torch, 500, 100, 10, 0, true ),
                                                                new ObstacleSettings ( EObstacle.Pentagram, 200, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.ZombieBrokenPipe, 300, 100, 10, 0, true )
                                                                 };

            // These are the same seven collectible types as the fire experiment, all at 100 except
            // Antidote at 50. Only the order of Antidote and Lantern and the CornMagnet value (100
            // here, 150 there) differ.
            return new ExperimentConstants( chunkArray,
                bHorzScroll, eArray, listObstacleSettings,
                new List<CollectibleSettings>{ 
                                                 new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.HolyCross, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.Antidote, 50, 100, -10, true, false ),
                                                 new CollectibleSettings( ECollectible.Lantern, 100, 100, 10, true, false ) }, new Dictionary<EModule, ModuleSettings>() );
        }

        /// <summary>
        /// Builds an experiment from five chunks and all fifteen obstacle types used in this file.
        /// Its collectible list is the first to include Poison.
        /// </summary>
        public static ExperimentConstants DoesChickenLikeRasputin()
        {
            // The second value rises from 6 to 8 after the first chunk, and the third goes 8, 9,
            // 9, 10, 10. The first is 10 three times and then 14 twice, and the fourth goes 10,
            // 12, 12, 14, 14.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 8, 10, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 8, 9, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 8, 9, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 14, 8, 10, 14, 0, 1, 5 ),
                                                                 new ChunkConstants( 14, 8, 10, 14, 0, 1, 5 ) };


            // False, as elsewhere.
            bool bHorzScroll = false;

            // Written as new EEffect[] { } rather than the shorter form above; both yield an empty
            // array.
            EEffect[] eArray = new EEffect[] { };

            // Barrier and RotatingSawInTheAir carry 300, Pentagram 50 and every other type 100.
            // CanChickenCreateLife repeats this list entry for entry, except that Barrier goes
            // back to 100.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                              {
                                                                new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.SpiderWeb, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieHand, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Barrier, 300, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieSpike, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Darkness, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Ghost, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.FlyingBat, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Witch, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 300 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.Torch, 100, 100, 10, 0, true ),
                                                                new ObstacleSettings ( EObstacle.Pentagram, 50, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.ZombieBrokenPipe, 100, 100, 10, 0, true )
                                                                 };
            // Poison and Antidote both get 500, the largest collectible values in this file, while
            // Lantern falls to 50. Poison takes 10 in the fourth position and Antidote takes -10.
            return new ExperimentConstants( chunkArray,
                bHorzScroll, eArray, listObstacleSettings,
                new List<CollectibleSettings>{ 
                                                new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ) ,  
                                                new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ),  
                                                new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ), 
                                                new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ), 
                                                new CollectibleSettings( ECollectible.HolyCross, 100, 100, -10, true, false ), 
                                                new CollectibleSettings( ECollectible.Poison, 500, 100, 10, true, false ), 
                                                new CollectibleSettings( ECollectible.Lantern, 50, 100, 10, true, false ), 
                                                new CollectibleSettings( ECollectible.Antidote, 500, 100, -10, true, false ) }, new Dictionary<EModule, ModuleSettings>() );
        }

        /// <summary>
        /// This is the only factory here that passes a non-empty effect array. It calls the
        /// five-argument constructor, so it supplies effects but no module dictionary.
        /// </summary>
        public static ExperimentConstants CanChickenCreateLife()
        {
            // The second and third values jump from 6, 6 to 8, 7 after the first chunk. The first
            // goes 10, 10, 13, 14 and the fourth 10, 12, 12, 14.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 6, 10, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 8, 7, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 13, 8, 7, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 14, 8, 7, 14, 0, 1, 5 ) };
            bool bHorzScroll = false;

            // A single FrankenCorn effect, listed alongside the FrankenCornCorn collectible passed
            // below.
            EEffect[] eArray = new EEffect[] { EEffect.FrankenCorn };

            // This matches the list in DoesChickenLikeRasputin except for Barrier, which is 100
            // here instead of 300. RotatingSawInTheAir keeps 300 and Pentagram keeps 50.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                              {
                                                                new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.SpiderWeb, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieHand, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Barrier, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieSpike, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Darkness, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Ghost, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.FlyingBat, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Witch, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 300 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.Torch, 100, 100, 10, 0, true ),
                                                                new ObstacleSettings ( EObstacle.Pentagram, 50, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.ZombieBrokenPipe, 100, 100, 10, 0, true )
                                                                 };

            // FrankenCornCorn is the first collectible in the file whose last argument is true,
            // and it carries 200. CornMagnet drops to 70, Lantern to 50, and Antidote rises to
            // 100.
            return new ExperimentConstants( chunkArray,
                bHorzScroll, eArray, listObstacleSettings, new List<CollectibleSettings>{ 
                                                 new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.CornMagnet, 70, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.HolyCross, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.Lantern, 50, 100, 10, true, false ),
                                                 new CollectibleSettings( ECollectible.Poison, 100, 100, 10, true, false ), 
                                                 new CollectibleSettings( ECollectible.FrankenCornCorn, 200, 100, 10, true, true ), 
                                                 new CollectibleSettings( ECollectible.Antidote, 100, 100, -10, true, false ) });
        }

        /// <summary>
        /// Builds an experiment from five chunks, fifteen obstacle types and ten collectible types,
        /// the longest collectible list in the file. It calls the six-argument constructor with an
        /// empty effect array.
        /// </summary>
        public static ExperimentConstants ChickenHypnosis()
        {
            // The third value holds at 7 in every entry. The first goes 10, 10, 12, 15, 15, the
            // second 6, 8, 8, 9, 9, and the fourth 10, 12, 12, 14, 14.
            ChunkConstants[] chunkArray = new ChunkConstants[] { new ChunkConstants( 10, 6, 7, 10, 0, 1, 5 ),
                                                                 new ChunkConstants( 10, 8, 7, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 12, 8, 7, 12, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 9, 7, 14, 0, 1, 5 ),
                                                                 new ChunkConstants( 15, 9, 7, 14, 0, 1, 5 ) };
            // False, as in all the factories.
            bool bHorzScroll = false;

            // An empty effect array, even though FrankenCorn appears among the collectibles below.
            EEffect[] eArray = new EEffect[] { };

            // Every first value is 100 except Pentagram at 50. The third value drops to 8 for
            // RotatingSaw and to 7 for Torch and ZombieBrokenPipe. Outside the thieves list, this
            // is the only place 7 appears.
            List<ObstacleSettings> listObstacleSettings = new List<ObstacleSettings> 
                                                              {
                                                                new ObstacleSettings ( EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.CemeteryChopper, 100, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.SpiderWeb, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieHand, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Barrier, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.ZombieSpike, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Darkness, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Ghost, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.FlyingBat, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.Witch, 100, 100, 10, 100, true ),
                                                                new ObstacleSettings ( EObstacle.RotatingSaw, 100, 100, 8, 0, true),
                                                                new ObstacleSettings ( EObstacle.RotatingSawInTheAir, 100 , 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.Torch, 100, 100, 7, 0, true ),
                                                                new ObstacleSettings ( EObstacle.Pentagram, 50, 100, 10, 0, true),
                                                                new ObstacleSettings ( EObstacle.ZombieBrokenPipe, 100, 100, 7, 0, true )
                                                                 };

            // HypnoChicken at 300 is the highest collectible value in this list. FrankenCorn
            // appears as a collectible, and FrankenCornCorn again carries true as its last
            // argument. The effect array passed here stays empty, unlike in CanChickenCreateLife.
            return new ExperimentConstants( chunkArray,
                bHorzScroll, eArray, listObstacleSettings,
                new List<CollectibleSettings>{ 
                                                 new CollectibleSettings( ECollectible.Indestructoid, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.CornMagnet, 100, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.SpeedUp, 100, 100, -10, true, false ),  
                                                 new CollectibleSettings( ECollectible.SpeedDown, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.HolyCross, 100, 100, -10, true, false ), 
                                                 new CollectibleSettings( ECollectible.Poison, 100, 100, 10, true, false ), 
                                                 new CollectibleSettings( ECollectible.FrankenCorn, 100, 100, 10, true, false ), 
                                                 new CollectibleSettings( ECollectible.HypnoChicken, 300, 100, 10, true, false ),
                                                 new CollectibleSettings( ECollectible.FrankenCornCorn, 100, 100, 10, true, true ), 
                                                 new CollectibleSettings( ECollectible.Antidote, 70, 100, -10, true, false ) }, new Dictionary<EModule, ModuleSettings>() );
        }

    }
}
