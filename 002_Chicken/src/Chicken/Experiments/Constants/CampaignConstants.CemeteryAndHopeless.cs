/*
 * Builds the tuning data for campaign experiments as static factory methods on the partial
 * CampaignConstants class: five for the cemetery setting and one for the military setting. Each
 * factory fills a chunk array, a grid flag, an optional effect array, obstacle and collectible
 * lists, and an optional module dictionary. It then passes all six to the ExperimentConstants
 * constructor in that fixed order. Every call builds its collections anew rather than reusing
 * static instances. CreateMilitaryDescriptions separately calls AddDescription once per military
 * experiment with a key, three numbers and two clip descriptions. The factories read no shared
 * state; they are tied together only by the common argument order.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Jalnonor.Games.Motions.DataTypes;

using Chicken.Modules;

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// Three identical chunk entries, so every chunk this experiment gets has the same values.
        /// It is the only cemetery factory here that passes a non-empty effect array. In its
        /// obstacle list the fifth ObstacleSettings argument is 100 for eight entries and 0 for the
        /// other eight, while the other cemetery lists use 0 throughout. RotatingSawOnRail and
        /// CemeteryChopper take 0 even though they sit in the first group.
        /// </summary>
        public static ExperimentConstants SurvivePoxes()
        {
            // Set of chunks for default time chunks handling
            ChunkConstants[] chunkList = new ChunkConstants[]
			{
				new ChunkConstants(10, 10, 10, 10, 0, 1f, 5),
				new ChunkConstants(10, 10, 10, 10, 0, 1f, 5),
				new ChunkConstants(10, 10, 10, 10, 0, 1f, 5),
			};
            // Grid mode is off here; in this file only CemeteryHopeless and MilitaryHopeless pass
            // true.
            bool isGrid = false;

            // Set of effects that are available for the first survive experiment
            EEffect[] effectList = new EEffect[]
			{
				EEffect.Lantern,
				EEffect.CollectibleLiar,
				EEffect.FrankenCorn
			};

            // Set of obstacles that can spawn
            List<ObstacleSettings> obstacleList = new List<ObstacleSettings>()
			{
                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),              
                    new ObstacleSettings(EObstacle.SpiderWeb, 100, 100, 10, 100, true),
                    new ObstacleSettings(EObstacle.CemeteryChopper, 100, 100, 10, 0, true),                
                    new ObstacleSettings(EObstacle.ZombieHand, 100, 100, 10, 100, true),
				    new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
				    new ObstacleSettings(EObstacle.ZombieSpike, 100, 100, 10, 100, true),
				    new ObstacleSettings(EObstacle.Darkness, 100, 100, 10, 100, true),
                    new ObstacleSettings(EObstacle.Ghost, 100, 100, 10, 100, true),
                    new ObstacleSettings(EObstacle.FlyingBat, 100, 100, 10, 100, true),
                    new ObstacleSettings(EObstacle.Witch, 100, 100, 10, 100, true),     
                   
                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSawInTheAir,100, 100, 10, 0, true),    
			        new ObstacleSettings(EObstacle.Torch, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Pentagram,100, 100, 10, 0, true),             
			        new ObstacleSettings(EObstacle.ZombieBrokenPipe,100, 100, 10, 0, true),               
                    new ObstacleSettings(EObstacle.CurseThrower,100, 100, 10, 0, true)      
			};

            // Set of collectibles that can be collected 
            List<CollectibleSettings> collectibleList = new List<CollectibleSettings>()
			{
				new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HolyCross, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Poison, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCornCorn, 100, 100, 10, true, true),
                new CollectibleSettings(ECollectible.Curse, 100, 100, 10, true, false)
                
			};

            // Module settings
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>()
			{
			};

            // Passes an empty module dictionary rather than null, unlike the other cemetery
            // factories. The collectible list has eight entries: the first five carry -10 in the
            // fourth argument, and Poison, FrankenCornCorn and Curse carry 10. FrankenCornCorn is
            // the only one with the last flag set.
            return new ExperimentConstants(chunkList, isGrid, effectList, obstacleList, collectibleList,moduleSettings);
        }

        /// <summary>
        /// Four chunks where the third argument stays at 7. The first rises 10, 10, 10, 12, the
        /// second 6, 8, 8, 8, and the fourth 10, 12, 12, 14. All sixteen obstacles use identical
        /// numbers, so only their presence matters here. The collectible list gives Token 550 as
        /// its first argument against 100 for almost everything else; CornMagnet is the exception
        /// at 70. The trailing comma after Token is legal in a C# collection initializer.
        /// </summary>
        public static ExperimentConstants CemeteryCollectTokens()
        {
            // Set of chunks for default time chunks handling
            ChunkConstants[] chunkList = new ChunkConstants[]
			{
				new ChunkConstants(10, 6,7, 10, 0, 1f, 5),
				new ChunkConstants(10, 8,7, 12, 0, 1f, 5),
                new ChunkConstants(10, 8,7, 12, 0, 1f, 5),
				new ChunkConstants(12, 8,7, 14, 0, 1f, 5)
			};
            // No grid for this experiment.
            bool isGrid = false;

            // Set of obstacles that can spawn
            List<ObstacleSettings> obstacleList = new List<ObstacleSettings>()
			{
                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),              
                    new ObstacleSettings(EObstacle.CemeteryChopper, 100, 100, 10, 0, true),   
                    new ObstacleSettings(EObstacle.FlyingBat, 100, 100, 10, 0, true), 
                    new ObstacleSettings(EObstacle.SpiderWeb, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Pentagram, 100,100, 10, 0, true),
                                      
                    new ObstacleSettings(EObstacle.Torch, 100, 100, 10, 0, true),
			        new ObstacleSettings(EObstacle.ZombieBrokenPipe,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Ghost,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Witch,100, 100, 10, 0, true),

                    new ObstacleSettings(EObstacle.Barrier, 100,100, 10, 0, true),
                    new ObstacleSettings(EObstacle.ZombieSpike,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.ZombieHand, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.CurseThrower,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Darkness, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSawInTheAir,100, 100, 10, 0, true)                  
			        			
			};

            // Set of collectibles that can be collected 
            List<CollectibleSettings> collectibleList = new List<CollectibleSettings>()
			{
				new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 70, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HolyCross, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HypnoChicken, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Poison, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Curse, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCorn, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCornCorn, 100, 100, 10, true, true),
                new CollectibleSettings(ECollectible.Token, 550, 100, -10, true, false),
                
			};

            // Passes null for both the effect array and the module dictionary. Changes to the
            // ExperimentConstants constructor must keep null valid in the third and sixth
            // positions, because three cemetery factories rely on it.
            return new ExperimentConstants(chunkList, isGrid, null, obstacleList, collectibleList, null);
        }

        /// <summary>
        /// Five chunks, with the float argument stepping down from 0.8 to 0.5 and then holding at
        /// 0.4 for the last three. The fourth argument is 17 in every chunk. Compared with
        /// CemeteryCollectTokens, the obstacle list drops Ghost, ZombieSpike and Darkness and adds
        /// SpinningMeatChopper, which no other factory in this file uses. Barrier,
        /// RotatingSawInTheAir and SpinningMeatChopper get 200 as their first argument and
        /// SpiderWeb gets 50. In the collectibles, Indestructoid, CornMagnet and Antidote get 50,
        /// and there is no Token entry.
        /// </summary>
        public static ExperimentConstants CemeteryTimeAttack()
        {
            // Set of chunks for default time chunks handling
            ChunkConstants[] chunkList = new ChunkConstants[]
            {
                new ChunkConstants(10, 8,8, 17, 0, 0.8f, 5),
                new ChunkConstants(10, 9, 9, 17, 0, 0.5f, 5),
                new ChunkConstants(12, 10, 10, 17, 0, 0.4f, 5),
                new ChunkConstants(15, 10, 10, 17, 0, 0.4f, 5),
                new ChunkConstants(15, 10, 10, 17, 0, 0.4f, 5)
            };
   
            // Grid mode off, as in every cemetery factory except CemeteryHopeless.
            bool isGrid = false;

           // Set of obstacles that can spawn
          List<ObstacleSettings> obstacleList = new List<ObstacleSettings>()
			{

                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 0, true),              
                    new ObstacleSettings(EObstacle.CemeteryChopper, 100, 100, 10, 0, true),   
                    new ObstacleSettings(EObstacle.FlyingBat, 100, 100, 10, 0, true), 
                    new ObstacleSettings(EObstacle.SpiderWeb, 50, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Pentagram, 100,100, 10, 0, true),
                                      
                    new ObstacleSettings(EObstacle.Torch, 100, 100, 10, 0, true),
			        new ObstacleSettings(EObstacle.ZombieBrokenPipe,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Witch,100, 100, 10, 0, true),

                    new ObstacleSettings(EObstacle.Barrier, 200,100, 10, 0, true),
                    new ObstacleSettings(EObstacle.ZombieHand, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.CurseThrower,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSawInTheAir,200, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.SpinningMeatChopper,200, 100, 10, 0, true)
                    
			};

            // Set of collectibles that can be collected 
            List<CollectibleSettings> collectibleList = new List<CollectibleSettings>()
			{
				new CollectibleSettings(ECollectible.Indestructoid, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 50, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HolyCross, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HypnoChicken, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Poison, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Curse, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCorn, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCornCorn, 100, 100, 10, true, true),
			};

            // Same null effect and module arguments as CemeteryCollectTokens.
            return new ExperimentConstants(chunkList, isGrid, null, obstacleList, collectibleList, null);
        }


        /// <summary>
        /// Has only one chunk entry, (12, 8, 5, 25, 0, 1f, 5); it has the largest fourth argument
        /// of any chunk in this file.
        /// </summary>
        public static ExperimentConstants CemeteryExtraCareful()
        {
            // Set of chunks for default time chunks handling
            ChunkConstants[] chunkList = new ChunkConstants[]
            {
                new ChunkConstants(12, 8,5, 25, 0, 1f, 5)
            };

            // No grid for this experiment.
            bool isGrid = false;


            // Sixteen obstacles with no SpiderWeb. RotatingSawOnRail and CemeteryChopper get 120
            // and RotatingSawInTheAir 150 as their first argument. FlyingBat differs in two places
            // (70 first, 15 fourth), Witch has 80, and Torch takes 7 as its fourth argument where
            // the rest keep 10.
            List<ObstacleSettings> obstacleList = new List<ObstacleSettings>()
            {

                new ObstacleSettings(EObstacle.RotatingSawOnRail, 120, 100, 10, 0, true),              
                new ObstacleSettings(EObstacle.CemeteryChopper, 120, 100, 10, 0, true),   
                new ObstacleSettings(EObstacle.FlyingBat, 70, 100, 15, 0, true),
                new ObstacleSettings(EObstacle.Pentagram,100, 100, 10, 0, true),
                                      
                new ObstacleSettings(EObstacle.Torch, 100, 100, 7, 0, true),
		        new ObstacleSettings(EObstacle.ZombieBrokenPipe,100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.Ghost, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.Witch, 80, 100, 10, 0, true),

                new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.ZombieSpike, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.ZombieHand, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.CurseThrower, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.Darkness, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150, 100, 10, 0, true)
			
            };

            // Eleven collectibles with no Indestructoid or HolyCross. Poison gets 30 and Antidote
            // 50 as their first argument. Antidote carries 10 in the fourth argument here, while
            // the other lists in this file give it -10. Lantern appears as a collectible.
            List<CollectibleSettings> collectibleList = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HypnoChicken, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Poison, 30, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, 10, true, false),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Curse, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Lantern, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCorn, 100, 100, 10, true, false),
				new CollectibleSettings(ECollectible.FrankenCornCorn, 100, 100, 10, true, true),
            };

            // Returns with null effects and modules, like the other cemetery factories apart from
            // SurvivePoxes.
            return new ExperimentConstants(chunkList, isGrid, null, obstacleList, collectibleList, null);
        }

        /// <summary>
        /// Nine chunks, the longest progressions in this file alongside MilitaryHopeless. The first
        /// argument climbs 10, 10, 12, 13, 14, 15, 15, 18, 20, and the second and third stay equal
        /// within each chunk, rising from 6 to 9. The fourth goes 10, 12, 12, then 14 from the
        /// fourth chunk on.
        /// </summary>
        public static ExperimentConstants CemeteryHopeless()
        {
            // Set of chunks for default time chunks handling
            ChunkConstants[] chunkList = new ChunkConstants[]
			{
				new ChunkConstants(10, 6, 6, 10, 0, 1f, 5),
                new ChunkConstants(10, 8, 8, 12, 0, 1f, 5),
                new ChunkConstants(12, 8, 8, 12, 0, 1f, 5),
                new ChunkConstants(13, 8, 8, 14, 0, 1f, 5),
                new ChunkConstants(14, 8, 8, 14, 0, 1f, 5),
                new ChunkConstants(15, 9, 9, 14, 0, 1f, 5),
                new ChunkConstants(15, 9, 9, 14, 0, 1f, 5),
				new ChunkConstants(18, 9, 9, 14, 0, 1f, 5),
                new ChunkConstants(20, 9, 9, 14, 0, 1f, 5)
			};
            // One of the two factories in this file that turn grid mode on.
            bool isGrid = true;

            // Holds the same sixteen obstacles as CemeteryCollectTokens in a different order, with
            // the saw-type entries raised. RotatingSaw, RotatingSawOnRail and CemeteryChopper get
            // 200 and RotatingSawInTheAir 150, while ZombieSpike and ZombieHand drop to 50.
            List<ObstacleSettings> obstacleList = new List<ObstacleSettings>()
			{
                    new ObstacleSettings(EObstacle.FlyingBat, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.SpiderWeb, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Pentagram,100, 100, 10, 0, true),
			        new ObstacleSettings(EObstacle.Torch, 100, 100, 10, 0, true),
			        new ObstacleSettings(EObstacle.ZombieBrokenPipe,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Ghost,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Witch,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Barrier, 100,100, 10, 0, true),
				    new ObstacleSettings(EObstacle.ZombieSpike,50, 100, 10, 0, true),
				    new ObstacleSettings(EObstacle.ZombieHand, 50, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.CurseThrower,100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.Darkness, 100, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSaw, 200, 100, 10, 0, true),
                    new ObstacleSettings(EObstacle.RotatingSawInTheAir,150, 100, 10, 0, true),     
                    new ObstacleSettings(EObstacle.RotatingSawOnRail, 200, 100, 10, 0, true),       
                    new ObstacleSettings(EObstacle.CemeteryChopper, 200, 100, 10, 0, true)
			};

            // Set of collectibles that can be collected 
            List<CollectibleSettings> collectibleList = new List<CollectibleSettings>()
			{
				new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HolyCross, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.HypnoChicken, 70, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Poison, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CollectibleLiar, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Curse, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.FrankenCorn, 100, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Lantern, 100, 100, 10, true, false),
				new CollectibleSettings(ECollectible.FrankenCornCorn, 100, 100, 10, true, true),
                new CollectibleSettings(ECollectible.Token, 15, 100, -10, true, false),
			};

            // The collectible list passed here has fourteen entries, including both Lantern and
            // Token. Token's first argument is 15, set against the 550 in CemeteryCollectTokens.
            // HypnoChicken is lowered to 70 and everything else stays at 100.
            return new ExperimentConstants(chunkList, isGrid, null, obstacleList, collectibleList, null);
        }

        #region Military
        /// <summary>
        /// Registers one description for each of fourteen military experiments. Each AddDescription
        /// call passes the experiment key, an integer, two further integers, an intro clip and a
        /// goal clip. In every call the fourth argument is larger than the third, for example 300
        /// and 600. Where the goal is a counted objective, the second argument equals the
        /// objective's count, so both numbers have to change together.
        /// </summary>
        private static void CreateMilitaryDescriptions()
        {
            // WarmUp and BombsSlalom share identical numbers and the survive goal, and differ only
            // in key and clip name.
            AddDescription(EExperiment.MilitaryWarmUp, 0, 300, 600, new ClipDescription("military_warmup"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.BombsSlalom, 0, 300, 600, new ClipDescription("military_slalom"), ClipDescription.SurviveGoal);

            // The 40 in the second position matches the 40 in CountObjective("BunkerDestructions",
            // 40).
            AddDescription(EExperiment.ChickenLikesBowling, 40, 4000, 6000, new ClipDescription("military_bowling"), ClipDescription.CountObjective("BunkerDestructions", 40));

            // Uses -1 in the second position where WarmUp uses 0, although both pair with
            // SurviveGoal. The entries at 312 and 316 follow the same pattern.
            AddDescription(EExperiment.CanChickenBecomeSuperSoldier, -1, 1250, 2500, new ClipDescription("military_supersoldier"), ClipDescription.SurviveGoal);

            AddDescription(EExperiment.CanChickenStandBehindEnemyLines, -1, 500, 1000, new ClipDescription("military_enemylines"), ClipDescription.SurviveGoal);

            // The 30 matches the NukeDestructions objective count.
            AddDescription(EExperiment.CorruptedByPower, 30, 2500, 5000, new ClipDescription("military_corrupted"), ClipDescription.CountObjective("NukeDestructions", 30));
                      
            // Like 310, pairs -1 with SurviveGoal, here with 1500 and 3000 as the other two
            // numbers.
            AddDescription(EExperiment.PostApocalypticChicken, -1,1500, 3000, new ClipDescription("military_sergeant"), ClipDescription.SurviveGoal);

            // The 15 matches the DroneMotion objective count.
            AddDescription(EExperiment.CanChickenOutrunDrones, 15, 2500, 5000, new ClipDescription("military_drones"), ClipDescription.CountObjective("DroneMotion", 15));
            // The goal clip is a plain ClipDescription with no count argument, so the 500 appears
            // only in the second position of this call.
            AddDescription(EExperiment.MilitaryPaintTheWalls, 500, 1250, 2500, new ClipDescription("military_paint_walls"), new ClipDescription("painter_objective_count_m"));
            // The 300 in the second position matches CountObjective("PopcornMotion", 300).
            AddDescription(EExperiment.MilitaryPopcorn, 300, 3500, 8000, new ClipDescription("cemetery_popcorn"), ClipDescription.CountObjective("PopcornMotion",300));
            // The goal clip is built by hand from three layers: an image layer set to
            // slowdown_icon, a text layer holding "<", and a text layer holding "7". That "7" is a
            // string copy of the integer 7 passed second, so both must be edited together.
            AddDescription(EExperiment.SurviveWithoutSlowDown, 7, 1500, 3000, new ClipDescription("military_dontslowdown"),
                new ClipDescription("time_count",
                    new LayerConfiguration(LayerType.Image, "count_item", "slowdown_icon"),
                    new LayerConfiguration(LayerType.Text, "times", "<"),
                    new LayerConfiguration(LayerType.Text, "required_count", "7")));

            // The intro clip comes from QuickReplace with "tokens", "token_item" and
            // "MilitaryToken". The same "MilitaryToken" name and the same 15 are then used for the
            // count objective.
            AddDescription(EExperiment.MilitaryCollectTokens, 15, 3500, 7000, ClipDescription.QuickReplace("tokens", "token_item", "MilitaryToken"), ClipDescription.CountObjective("MilitaryToken", 15));
            // This is the only call here that uses CountObjectiveGreaterThan. It takes "clock_PH"
            // with a threshold of 0, and the second argument is likewise 0.
            AddDescription(EExperiment.MilitaryTimeAttack, 0, 7500, 15000, new ClipDescription("timeattack"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));

            // Pairs SurviveGoal with 0 in the second position, like the first two entries, but
            // with its own pair of larger numbers.
            AddDescription(EExperiment.MilitaryExtraCareful, 0, 1125, 2500, new ClipDescription("military_extracareful"), ClipDescription.SurviveGoal);
        }

        /// <summary>
        /// Nine chunks whose second argument stays at 4 throughout, while the third rises from 6 to
        /// 10. The first argument climbs 10 to 20, following CemeteryHopeless except for 17 in the
        /// seventh chunk. The fourth goes 10, 12, 12, then 14 from the fourth chunk on.
        /// </summary>
        public static ExperimentConstants MilitaryHopeless()
        {
            // Set of chunks for default time chunks handling
            ChunkConstants[] chunkList = new ChunkConstants[]
			{
				new ChunkConstants(10, 4, 6, 10, 0, 1f, 5),
                new ChunkConstants(10, 4, 8, 12, 0, 1f, 5),
                new ChunkConstants(12, 4, 8, 12, 0, 1f, 5),
                new ChunkConstants(13, 4, 8, 14, 0, 1f, 5),
                new ChunkConstants(14, 4, 8, 14, 0, 1f, 5),
                new ChunkConstants(15, 4, 9, 14, 0, 1f, 5),
				new ChunkConstants(17, 4, 9, 14, 0, 1f, 5),
                new ChunkConstants(18, 4, 10, 14, 0, 1f, 5),
                new ChunkConstants(20, 4, 10, 14, 0, 1f, 5)
			};
            // Grid mode on, matching CemeteryHopeless.
            bool isGrid = true;

            // An empty array, not null, so ExperimentConstants receives a zero-length effect list
            // for this experiment.
            EEffect[] effectList = new EEffect[]
			{
				// Not allowed in military mode
			};

            // Sixteen obstacles, all with 100 as the fifth argument, where the cemetery lists
            // mostly use 0. RotatingSaw is the only entry that differs elsewhere: 150 first and 8
            // fourth. Barrier, RotatingSawOnRail and RotatingSaw also appear in the cemetery
            // lists.
            List<ObstacleSettings> obstacleList = new List<ObstacleSettings>()
			{
				new ObstacleSettings(EObstacle.TripMine, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.RobotLauncher, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.SniperCrosshair, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.CannonWithBombs, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.Barrier, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.Flamethrower, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.BrokenPipe, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.Bombardment, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.BootOnAStick, 100, 100, 10, 100, true),
				new ObstacleSettings(EObstacle.Drone, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.Helicopter, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.GasCloud, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.MilitarySpike, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 100, 100, 10, 100, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 150, 100, 8, 100, true),
                new ObstacleSettings(EObstacle.MilitaryChopper,100, 100, 10, 100, true)
                
			};

            // Set of collectibles that can be collected 
            List<CollectibleSettings> collectibleList = new List<CollectibleSettings>()
			{
				new CollectibleSettings(ECollectible.Indestructoid, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.CornMagnet, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedUp, 100, 100, -10, true, false),
				new CollectibleSettings(ECollectible.SpeedDown, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Nuke, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Decoy, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.DrillSergeant, 70, 100, 10, true, false),
                new CollectibleSettings(ECollectible.Adrenaline, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Bunker, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.MysteryMilitary, 100, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Token, 5, 100, -10, true, false),
                new CollectibleSettings(ECollectible.Antidote, 50, 100, -10, true, false),
			};

            // Module settings
            Dictionary<EModule, ModuleSettings> moduleSettings = new Dictionary<EModule, ModuleSettings>()
			{
			};

            // Returns with an empty module dictionary, as SurvivePoxes does. Its twelve
            // collectibles give Token 5 as the first argument, the lowest of the three Token
            // entries in this file (550, 15, 5). DrillSergeant gets 70 and Antidote 50.
            return new ExperimentConstants(chunkList, isGrid, effectList, obstacleList, collectibleList, moduleSettings);
        }
        #endregion
    }
}
