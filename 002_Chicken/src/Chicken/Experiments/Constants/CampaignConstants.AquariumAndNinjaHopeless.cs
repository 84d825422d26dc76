using System.Collections.Generic;
using Chicken.Environment;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Motions.DataTypes;
using Chicken.Modules;

#if __ANDROID__
using Android.Content;
#else

#endif

#if NETFX_CORE
#else
using Microsoft.Xna.Framework.Input;
#endif

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        #region Greucean

        public static ExperimentConstants GreuceanuBathysphere()
        {
            ChunkConstants[] chunks = 
            { 
                new ChunkConstants(10f, 5f, 8f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5), 
            };

            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.TappableAquariumSpike, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableNavalMine, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSpinningFish, 250, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableShark, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 200, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableBarrier, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableJellyfish, 150, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSquid, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableClamWithPearl, 100, 100, 10, 0, true),
            };

            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 65));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledAntidote, 50));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 120, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 120, 100, -10, true, true));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200, 100, -10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 700));

            return new ExperimentConstants(chunks, false, null, obstacleSettings, collectibleSettings, null);
        }

        #endregion Greucean

        #region Neculce

        public static ExperimentConstants TapToDestroy()
        {            
            ChunkConstants[] chunks =
            {   
                new ChunkConstants(14f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(20f, 4f, 4f, 15, 0.0f, 1.0f, 5) 
            };

            EEffect[] effects = 
            { 
                EEffect.DeathFinger
            };

            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.TappableAquariumSpike, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableNavalMine, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSpinningFish, 250, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableShark, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 200, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableBarrier, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableJellyfish, 150, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSquid, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableClamWithPearl, 100, 100, 10, 0, true),
            };

            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>()
            {
                new CollectibleSettings(ECollectible.BubbledCornMagnet, 50, 100, -10),
                new CollectibleSettings(ECollectible.BubbledSpeedUp, 150, 100, -10),
                new CollectibleSettings(ECollectible.BubbledSpeedDown, 150, 100, -10),
                new CollectibleSettings(ECollectible.BubbledBubbledCorn, 120, 100, 10),
                new CollectibleSettings(ECollectible.BubbledCornCorn, 120, 100, -10, true, true),
                new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10),
                new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10),
                new CollectibleSettings(ECollectible.HidingFish, 200, 100, -10),
            };

            return new ExperimentConstants(chunks, false, effects, obstacleSettings, collectibleSettings, null);
        }

        #endregion Neculce

        #region Vlad

        public static ExperimentConstants BulaAttack()
        {
            ChunkConstants[] chunks =
            {
                new ChunkConstants(10f, 8f, 8f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 8f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 8f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 8f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 8f, 8f, 15, 0.0f, 1.0f, 5), 
            };

            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.TappableAquariumSpike, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableNavalMine, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSpinningFish, 250, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableShark, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableBarrier, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableJellyfish, 150, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSquid, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableClamWithPearl, 100, 100, 10, 0, true),
            };
                
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 60));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 150));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 150));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledAntidote, 30));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 500, 100, 10));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, -10, true, true));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 150));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledDeathFinger, 200)); 
                collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10));
                collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200, 100, -10));

            return new ExperimentConstants(chunks, false, null, obstacleSettings, collectibleSettings, null);
        }

        #endregion Vlad

        #region Aquarium

        public static ExperimentConstants AquariumTimeAttack()
        {
            ChunkConstants[] chunks = 
            {
                new ChunkConstants(10f, 5f, 8f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5),
            };

            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.TappableAquariumSpike, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableNavalMine, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSpinningFish, 250, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableShark, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableBarrier, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableJellyfish, 150, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSquid, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableClamWithPearl, 100, 100, 10, 0, true),
            };

            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 60));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledAntidote, 30));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledDeathFinger, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 120));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, 10, true, true));

            return new ExperimentConstants(chunks, false, null, obstacleSettings, collectibleSettings, null);
        }

        public static ExperimentConstants NavigateCurrents()
        {
            ChunkConstants[] chunks =
            {
                new ChunkConstants(10f, 5f, 8f, 50, 0.0f, 1.0f, 5)
            }; 
            
            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>()
            {
                new ObstacleSettings(EObstacle.TappableAquariumSpike, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableNavalMine, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSpinningFish, 250, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableShark, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 200, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableBarrier, 180, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableJellyfish, 150, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableSquid, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.TappableClamWithPearl, 100, 100, 10, 0, true),
                new ObstacleSettings(EObstacle.UpwardWaterCurrent, 500, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.DownwardWaterCurrent, 500, 100, 10, 0, true), 
                new ObstacleSettings(EObstacle.TappableAnchor, 250, 100, 10, 0, true),
            };

            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 60));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledAntidote, 30));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledDeathFinger, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 120));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, 10, true, true));
            #if NETFX_CORE
            return new ExperimentConstants
            #else
            return new ExperimentConstants
            #endif
                (chunks, false, null, obstacleSettings, collectibleSettings);
        }

        public static ExperimentConstants AquariumCollectTokens()
        {
            ChunkConstants[] chunks =
            {
                new ChunkConstants(10f, 5f, 8f, 12, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5),
            }; 

            List<ObstacleSettings> obstacleSettings = AllAquariumObstacles();
 
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledIndestructoid, 45));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornMagnet, 60));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedUp, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledSpeedDown, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledAntidote, 30));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledToken, 600));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.HidingFish, 200));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledDeathFinger, 150));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBathysphere, 120));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, 10, true, true));

            return new ExperimentConstants(chunks, false, null, obstacleSettings, collectibleSettings);
        }

        public static ExperimentConstants AquariumExtraCareful()
        {
            ChunkConstants[] chunks =
            {
                new ChunkConstants(17f, 5f, 8f, 30, 0.0f, 1.0f, 5)
            };

            List<ObstacleSettings> obstacleSettings = AllAquariumObstacles();
 
            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>();
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledHypnoFish, 50, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledShrimp, 200, 100, 10));
            collectibleSettings.Add(new CollectibleSettings(ECollectible.BubbledCornCorn, 100, 100, 10, true, true));

            return new ExperimentConstants(chunks, false, null, obstacleSettings, collectibleSettings);
        }

        public static ExperimentConstants EscapeCthulhu()
        {
            ChunkConstants[] chunks =
            { 
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 5f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(20f, 5f, 8f, 15, 0.0f, 1.0f, 5), 
            };

            List<ObstacleSettings> obstacleSettings = AllAquariumObstacles();
            List<CollectibleSettings> collectibleSettings = AllAquariumCollectibles();

            return new ExperimentConstants(chunks, false, null, obstacleSettings, collectibleSettings);
        }

        #endregion Aquarium

        #region Chiverez

        private static void CreateDojoDescriptions()
        {
            AddDescription(EExperiment.NinjaWarmUp, 0, 200, 400, new ClipDescription("DojoWarmUp"), ClipDescription.SurviveGoal);

            AddDescription(EExperiment.NinjaDestroyStuff, 20, 3000, 6000, new ClipDescription("DojoDestroy"), ClipDescription.CountObjective("SuperNinjaDestructions", 25));

            AddDescription(EExperiment.NinjaTraining, 0, 5000, 10000, new ClipDescription("DojoNinjaTraining"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.AvoidKillingPandas, 1, 5000, 10000, new ClipDescription("DojoAvoidPandas"), ClipDescription.CountObjectiveGreaterThan("star_w_glow", 1));
            AddDescription(EExperiment.NinjaCollectNotCurseNotThrowers, 0, 1500, 3000, new ClipDescription("DojoLampions"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.NinjaPrayToTheShrines, 20, 1250, 2500, new ClipDescription("DojoShrines"), new ClipDescription("goal_spirits"));
            AddDescription(EExperiment.NinjaTimeAttack, 0, 1500, 3000, new ClipDescription("timeattack"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            AddDescription(EExperiment.NinjaCollectTokens, 10, 3000, 6000, ClipDescription.QuickReplace("tokens", "token_item", "NinjaToken"), ClipDescription.CountObjective("NinjaToken", 10));
            AddDescription(EExperiment.NinjaExtraCareful, 0, 150, 300, new ClipDescription("DojoExtraCareful"), ClipDescription.SurviveGoal);
            
            AddDescription(EExperiment.NinjaMayhem, 1337, 1337, 1337, new ClipDescription("DojoThanks"), ClipDescription.SurviveGoal);
        }
        
        #endregion Chiverez

        #region Klaatu

        public static ExperimentConstants NinjaHopeless()
        {
            ChunkConstants[] chunks =
            {
                new ChunkConstants(10f, 4f, 8f, 7, 0.0f, 1.0f, 5),
                new ChunkConstants(14f, 4f, 8f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(17f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(20f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(20f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(20f, 4f, 4f, 15, 0.0f, 1.0f, 5),
                new ChunkConstants(24f, 4f, 4f, 15, 0.0f, 1.0f, 5)              
            };

            bool useOnlyStartingLanes = true;

            EEffect[] effects =
            {
                EEffect.EvilSpirits
            };

            List<ObstacleSettings> obstacleSettings = new List<ObstacleSettings>
            {
                new ObstacleSettings(EObstacle.Barrier, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSaw, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSawInTheAir, 150f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.RotatingSawOnRail, 200f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.BootOnAStick, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.Katana, 200f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.DojoSpike, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.NotCurseNotThrower, 150f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.Pirate, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.Panda, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.SlashBombardment, 140f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.Dragon, 200f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.Shrine, 100f, 100f, 10, 0, true),
                new ObstacleSettings(EObstacle.EvilShrine, 120f, 100f, 10, 0, true)
            };

            List<CollectibleSettings> collectibleSettings = new List<CollectibleSettings>
            {
                new CollectibleSettings(ECollectible.CornMagnet, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SpeedDown, 100f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SpeedUp, 100f, 100f, -10, true),
                new CollectibleSettings(ECollectible.Antidote, 50f, 100f, -10, true),
                new CollectibleSettings(ECollectible.Token, 30f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SmokeCloud, 200f, 100f, -10, true),
                new CollectibleSettings(ECollectible.SuperNinjaChicken, 150f, 100f, -10, true),
                new CollectibleSettings(ECollectible.NinjaMask, 100f, 100f, 10, true),
                new CollectibleSettings(ECollectible.HypnoSensei, 100f, 100f, 10, true)
            };

            return new ExperimentConstants(chunks, useOnlyStartingLanes, effects, obstacleSettings, collectibleSettings);
        }

        #endregion Klaatu
    }
}
