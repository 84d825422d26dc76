/*
 * Declares the aquarium experiment data of CampaignConstants as plain values.
 * CreateAquariumDescriptions passes one row per EExperiment to AddDescription, pairing three
 * integers with a clip ClipDescription and an objective ClipDescription. Each public factory
 * assembles a new ExperimentConstants and returns it. The pieces are an array of ChunkConstants
 * backgrounds, an obstacle list, a collectible list, an optional effects array and an isUnderwater
 * flag. AquariumHopeless takes its lists from the two private helpers, while the other factories
 * spell out their own. Every call constructs fresh arrays and lists, so the factories share no
 * state with each other and can be called in any order.
 */
#region

using System.Collections.Generic;
using Chicken.Environment;
using Jalnonor.Games.Motions.DataTypes;

#endregion

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// Registers fourteen experiment rows, one AddDescription call each. The arguments are, in
        /// order, the experiment, three integers, the clip ClipDescription and the objective
        /// ClipDescription. In every row the third integer is below the fourth, for example 200 and
        /// 350 for the warm-up. Rows with a survive goal pass 0 as the first integer.
        /// </summary>
        private static void CreateAquariumDescriptions()
        {
            // Survival row: the objective is the SurviveGoal member of ClipDescription rather than
            // a ClipDescription built here.
            AddDescription(EExperiment.AquariumWarmUp, 0, 200, 350, new ClipDescription("AquariumWarmUp"), ClipDescription.SurviveGoal);
            // The first integer, 100, equals the count given to CountObjective for corn_bubble.
            // The other CountObjective rows below follow the same pairing, so changing a target
            // means editing both numbers in the row.
            AddDescription(EExperiment.CornBubblesCollector, 100, 750, 1500, new ClipDescription("AquariumDoBubblesFloat"), ClipDescription.CountObjective("corn_bubble", 100));
            // Survival row with the same 750 and 1200 pair as the jelly-thief row below, but 0 as
            // its first integer.
            AddDescription(EExperiment.AvoidKillerJellies, 0, 750, 1200, new ClipDescription("AquariumPosionousMedusae"), ClipDescription.SurviveGoal);
            // Uses CountObjectiveGreaterThan with 1 for star_w_glow instead of CountObjective. The
            // row's first integer is also 1.
            AddDescription(EExperiment.AvoidJellyThieves, 1, 750, 1200, new ClipDescription("AquariumAvoidJellyThieves"), ClipDescription.CountObjectiveGreaterThan("star_w_glow", 1));
            // The Squidy count of 15 matches the row's first integer. The 2500/5000 pair sits
            // between the 750-based rows and the larger ones.
            AddDescription(EExperiment.CatchTheSquid, 15, 2500, 5000, new ClipDescription("AquariumSquidHunter"), ClipDescription.CountObjective("Squidy", 15));
            // Has the highest third integer in the table, 20000, paired with 30000, and a
            // pearl_small count of 15 that matches its first integer.
            AddDescription(EExperiment.ClamCollect, 15, 20000, 30000, new ClipDescription("AquariumCollectClam"), ClipDescription.CountObjective("pearl_small", 15));
            // The one row whose objective is built straight from the constructor with a string key
            // rather than through CountObjective, CountObjectiveGreaterThan or SurviveGoal, so its
            // first integer, 25, has no matching count inside the row.
            AddDescription(EExperiment.GreuceanuBathysphere, 25, 7500, 12000, new ClipDescription("AquariumDizzyUnderwater"), new ClipDescription("baty_objective_count"));
            // The DeathFingerCounter count of 30 mirrors the first integer 30. That is the highest
            // first integer apart from the 100 of the corn-bubble row.
            AddDescription(EExperiment.TapToDestroy, 30, 15000, 30000, new ClipDescription("AquariumDeathFinger"), ClipDescription.CountObjective("DeathFingerCounter", 30));
            // Survival row with 7500 and 15000, the same pair as the currents row two lines below.
            AddDescription(EExperiment.BulaAttack, 0, 7500, 15000, new ClipDescription("AquariumBreathe"), ClipDescription.SurviveGoal);
            // The objective asks for a clock_PH count greater than 0, and the first integer is 0.
            // The currents row below uses the identical objective.
            AddDescription(EExperiment.AquariumTimeAttack, 0, 10000, 15000, new ClipDescription("timeattack"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            // Shares the clock_PH objective and the 0 first integer with the row above, but uses
            // its own clip and the 7500/15000 pair.
            AddDescription(EExperiment.NavigateCurrents, 0, 7500, 15000, new ClipDescription("AquariumCurrents"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            // The one row whose clip comes from ClipDescription.QuickReplace with three strings
            // instead of the constructor. Its third string, AquariumToken, is also the key counted
            // by the objective, and that count of 15 matches the first integer.
            AddDescription(EExperiment.AquariumCollectTokens, 15, 10000, 20000, ClipDescription.QuickReplace("tokens", "token_item", "AquariumToken"), ClipDescription.CountObjective("AquariumToken", 15));
            // Survival row with the 750/1500 pair that the corn-bubble row also uses.
            AddDescription(EExperiment.AquariumExtraCareful, 0, 750, 1500, new ClipDescription("AquariumExtraCareful"), ClipDescription.SurviveGoal);
            // Survival row with 5000 and 10000. Another aquarium experiment gets its description
            // by adding one more AddDescription call in this method.
            AddDescription(EExperiment.EscapeCthulhu, 0, 5000, 10000, new ClipDescription("AquariumCthulhu"), ClipDescription.SurviveGoal);
        }

        #region Tappable Underwater Experiments

        /// <summary>
        /// Returns a new list on each call, so a caller that edits it leaves later calls
        /// unaffected. Its fourteen entries pair an EObstacle with a float. They cover every
        /// obstacle type used by the factories below. They add UpwardWaterCurrent,
        /// DownwardWaterCurrent and TappableAnchor, which appear in no other list in this file.
        /// </summary>
        private static List<ObstacleSettings> AllAquariumObstacles()
        {
            // Values run from 100 for the later creatures, the currents and the anchor up to 275
            // for the spinning fish. That 275 is the largest spinning-fish value in any list here.
            return new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 125f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 125f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 275f),
                           new ObstacleSettings(EObstacle.TappableShark, 225f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 225f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 200f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 200f),
                           new ObstacleSettings(EObstacle.TappableJellyfish, 175f),
                           new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100f),
                           new ObstacleSettings(EObstacle.TappableSquid, 100f),
                           new ObstacleSettings(EObstacle.TappableClamWithPearl, 100f),
                           new ObstacleSettings(EObstacle.UpwardWaterCurrent, 100f),
                           new ObstacleSettings(EObstacle.DownwardWaterCurrent, 100f),
                           new ObstacleSettings(EObstacle.TappableAnchor, 100f)
                       };
        }

        /// <summary>
        /// Returns a new list of thirteen collectible entries on each call. Of the lists in this
        /// file, BubbledToken, BubbledDeathFinger and BubbledBathysphere appear only in this one.
        /// </summary>
        private static List<CollectibleSettings> AllAquariumCollectibles()
        {
            // Entries use three constructor shapes. Some pass a type with one float, some a type
            // with two floats and an int, and the golden corn adds isGolden: true after its
            // positional values. BubbledToken has the smallest value here, 10.
            return new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 45f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 60f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 150f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 150f),
                           new CollectibleSettings(ECollectible.BubbledAntidote, 30f),
                           new CollectibleSettings(ECollectible.BubbledToken, 10f),
                           new CollectibleSettings(ECollectible.HidingFish, 200f),
                           new CollectibleSettings(ECollectible.BubbledDeathFinger, 150f),
                           new CollectibleSettings(ECollectible.BubbledBathysphere, 100f),
                           new CollectibleSettings(ECollectible.BubbledBubbledCorn, 150f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledHypnoFish, 50f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledShrimp, 200f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledCornCorn, 100f, 100f, 10, isGolden: true),
                       };
        }

        /// <summary>
        /// Builds the configuration with twelve background chunks, the longest array in this file,
        /// and takes its obstacle and collectible lists from the two helpers above. It is the one
        /// factory here that passes isUnderwater: true.
        /// </summary>
        public static ExperimentConstants AquariumHopeless()
        {
            // All twelve chunks share collectible 5, underwater 8, an overlap range of 0 to 1 and
            // five repeats; only decor and underwaterProbabilitiesSum vary. Decor never falls
            // along the array: it goes 7, 10, 14, 14, 17, 17, then five chunks at 20 and a last
            // one at 24. The sum goes 8, 12, then 15 for the remaining ten chunks.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 7f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 8,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 10f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 12,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 24f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };

            // Calls each helper inline, so this ExperimentConstants receives lists that no other
            // call holds. The effects and overPowredModulesTime arguments are null.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: true,
                                           effects: null,
                                           availableCustomObstacles: AllAquariumObstacles(),
                                           availableCustomCollectibles: AllAquariumCollectibles(),
                                           overPowredModulesTime: null);
        }

        /// <summary>
        /// Builds the warm-up configuration from five chunks, the seven basic tappable obstacles
        /// and four basic collectibles. No jellyfish, squid or clam entry appears in its lists.
        /// </summary>
        public static ExperimentConstants AquariumWarmUp()
        {
            // Unlike the other five-chunk arrays, it keeps underwaterProbabilitiesSum at 10 in
            // every chunk. Decor climbs 10, 14, 14, 17, 17, and the remaining values match the
            // other factories.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 10f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 10,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 10,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 10,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 10,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 10,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };
            // A const local passed by name in the return call. It is false here, as in every
            // factory in this file except AquariumHopeless.
            const bool isUnderwater = false;
            // The jellyfish, squid and clam factories below repeat these seven types before adding
            // their own creatures. Several values here are lower than in those lists: the spinning
            // fish is 200 against 220 there, and the shark is 150 against 180.
            var obstacles = new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 100f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 100f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 200f),
                           new ObstacleSettings(EObstacle.TappableShark, 150f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 150f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 150f) 
                       };
            // Holds only the four basic power-up collectibles, with no corn, fish, shrimp or
            // antidote entries. The magnet value of 65 matches the two jellyfish factories.
            var collectibles = new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 45f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 65f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 150f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 150f)
                       };

            // Passes null for effects and overPowredModulesTime. The corn-bubble factory is the
            // only one here that sets effects.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: isUnderwater,
                                           effects: null,
                                           availableCustomObstacles: obstacles,
                                           availableCustomCollectibles: collectibles,
                                           overPowredModulesTime: null);
        }

        /// <summary>
        /// Builds the corn-bubble configuration. It is the one factory here that passes a non-null
        /// effects array, and its chunks use an underwater value of 10 instead of 8.
        /// </summary>
        public static ExperimentConstants CornBubblesCollector()
        {
            // Decor follows 10, 14, 14, 17, 17 and underwaterProbabilitiesSum follows 12, then 15,
            // as in the killer-jelly and clam arrays. Here, though,
            // underwaterCalculationBasedOnProbability is 10 in every chunk.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 10f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 10f,
                                    underwaterProbabilitiesSum: 12,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 10f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 10f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 10f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 10f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };
            // The same false value as the other per-experiment factories.
            const bool isUnderwater = false;
            // A one-element array holding EEffect.BubbledCorn. The collectible list below has no
            // BubbledBubbledCorn entry, unlike the jellyfish, squid and clam lists.
            var effects = new[] { EEffect.BubbledCorn };
            // The same seven base types and values as the warm-up list, except the barrier, which
            // is 100 here against 150 there.
            var obstacles = new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 100f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 100f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 200f),
                           new ObstacleSettings(EObstacle.TappableShark, 150f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 150f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 100f)
                       };
            // Adds the golden corn, hypno fish, shrimp and hiding fish to the four basic
            // collectibles, with the magnet lowered to 50. The golden corn passes a named
            // generationProbabilityCalculation of 10 next to its first value of 10. The hiding
            // fish is 100 here against 200 in the jellyfish, squid, clam and helper lists.
            var collectibles = new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 45f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 50f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 150f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 150f),
                           new CollectibleSettings(ECollectible.BubbledCornCorn, 10f, generationProbabilityCalculation: 10f, isGolden: true),
                           new CollectibleSettings(ECollectible.BubbledHypnoFish, 50f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledShrimp, 200f, 100f, 10),
                           new CollectibleSettings(ECollectible.HidingFish, 100f)
                       };

            // Passes the effects array built above; the backgrounds, lists and effects array are
            // all new on each call.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: isUnderwater,
                                           effects: effects,
                                           availableCustomObstacles: obstacles,
                                           availableCustomCollectibles: collectibles,
                                           overPowredModulesTime: null);
        }

        /// <summary>
        /// Builds the killer-jelly configuration. It uses the base obstacles with raised shark and
        /// spinning-fish values, plus a TappableJellyfish entry at 1700. Its collectible list is
        /// fuller and includes the antidote.
        /// </summary>
        public static ExperimentConstants AvoidKillerJellies()
        {
            // The same decor and sum sequence as the clam array: decor 10, 14, 14, 17, 17, sums
            // 12, 15, 15, 15, 15, and underwater 8.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 10f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 12,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };
            // Kept false, like the other per-experiment factories.
            const bool isUnderwater = false;
            // The jellyfish value of 1700 is about 7.7 times the next largest value, 220 for the
            // spinning fish. The seven values before it add up to 1080, so the jellyfish entry
            // alone exceeds all the other entries together.
            var obstacles = new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 100f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 100f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 220f),
                           new ObstacleSettings(EObstacle.TappableShark, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 150f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 150f),
                           new ObstacleSettings(EObstacle.TappableJellyfish, 1700f) 
                       };
            // Holds ten collectibles: the four basics at 45, 65, 150 and 150, then antidote 30 and
            // bubbled corn with two floats and an int. The golden corn is 120 with only isGolden
            // beyond its first value. The list ends with hypno fish, shrimp at 150 and hiding fish
            // at 200.
            var collectibles = new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 45f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 65f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 150f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 150f),
                           new CollectibleSettings(ECollectible.BubbledAntidote, 30f),
                           new CollectibleSettings(ECollectible.BubbledBubbledCorn, 120f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledCornCorn, 120f, isGolden: true),
                           new CollectibleSettings(ECollectible.BubbledHypnoFish, 50f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledShrimp, 150f, 100f, 10),
                           new CollectibleSettings(ECollectible.HidingFish, 200f)
                       };

            // Returns with null effects and overPowredModulesTime, even though the collectible
            // list carries a BubbledBubbledCorn entry.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: isUnderwater,
                                           effects: null,
                                           availableCustomObstacles: obstacles,
                                           availableCustomCollectibles: collectibles,
                                           overPowredModulesTime: null);
        }

        /// <summary>
        /// Builds the jelly-thief configuration. Its obstacles are the killer-jelly ones with the
        /// plain jellyfish lowered to 100 and TappableThiefJellyfish added at 1700. Its
        /// collectibles are the killer-jelly ones except antidote 50 and shrimp 200.
        /// </summary>
        public static ExperimentConstants AvoidJellyThieves()
        {
            // Starts denser in decor than the killer-jelly array: 14, 14, 17, 17, 20, with sums of
            // 12 and then 15. The squid factory repeats this array exactly.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 12,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };
            // False, as in the killer-jelly factory.
            const bool isUnderwater = false;
            // The thief jellyfish takes the 1700 value that the plain jellyfish held in the
            // killer-jelly list. The eight other values sum to 1180, which is 1080 for the base
            // seven plus 100 for the jellyfish.
            var obstacles = new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 100f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 100f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 220f),
                           new ObstacleSettings(EObstacle.TappableShark, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 150f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 150f),
                           new ObstacleSettings(EObstacle.TappableJellyfish, 100f),
                           new ObstacleSettings(EObstacle.TappableThiefJellyfish, 1700f) 
                       };
            // Matches the killer-jelly list except for the antidote, raised from 30 to 50, and the
            // shrimp, raised from 150 to 200.
            var collectibles = new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 45f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 65f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 150f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 150f),
                           new CollectibleSettings(ECollectible.BubbledAntidote, 50f),
                           new CollectibleSettings(ECollectible.BubbledBubbledCorn, 120f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledCornCorn, 120f, isGolden: true),
                           new CollectibleSettings(ECollectible.BubbledHypnoFish, 50f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledShrimp, 200f, 100f, 10),
                           new CollectibleSettings(ECollectible.HidingFish, 200f)
                       };

            // Returns with null effects and overPowredModulesTime, as the killer-jelly factory
            // does.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: isUnderwater,
                                           effects: null,
                                           availableCustomObstacles: obstacles,
                                           availableCustomCollectibles: collectibles,
                                           overPowredModulesTime: null);
        }

        /// <summary>
        /// Builds the squid configuration. Its obstacles are the jelly-thief ones with the thief
        /// jellyfish set back to 100 and TappableSquid added at 500. Its collectibles raise the
        /// indestructoid and speed values.
        /// </summary>
        public static ExperimentConstants CatchTheSquid()
        {
            // Identical to the jelly-thief array, with decor ending at 20 and sums of 12 then 15.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 12,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 20f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };
            // False, like the earlier per-experiment factories.
            const bool isUnderwater = false;
            // The squid's 500 is written without the f suffix that every other value in this list
            // carries. The nine other entries add up to 1280: the 1080 base plus 100 each for the
            // two jellyfish.
            var obstacles = new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 100f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 100f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 220f),
                           new ObstacleSettings(EObstacle.TappableShark, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 150f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 150f),
                           new ObstacleSettings(EObstacle.TappableJellyfish, 100f),
                           new ObstacleSettings(EObstacle.TappableThiefJellyfish, 100f),
                           new ObstacleSettings(EObstacle.TappableSquid, 500)
                       };

            // Indestructoid 80, speed-up 300 and speed-down 200 are the highest values these three
            // reach in any list in this file. The other seven entries match the jelly-thief list.
            var collectibles = new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 80f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 65f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 300f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 200f),
                           new CollectibleSettings(ECollectible.BubbledAntidote, 50f),
                           new CollectibleSettings(ECollectible.BubbledBubbledCorn, 120f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledCornCorn, 120f, isGolden: true),
                           new CollectibleSettings(ECollectible.BubbledHypnoFish, 50f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledShrimp, 200f, 100f, 10),
                           new CollectibleSettings(ECollectible.HidingFish, 200f)
                       };

            // Returns with null effects and overPowredModulesTime.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: isUnderwater,
                                           effects: null,
                                           availableCustomObstacles: obstacles,
                                           availableCustomCollectibles: collectibles,
                                           overPowredModulesTime: null);
        }

        /// <summary>
        /// Builds the clam configuration from every tappable creature of the earlier factories plus
        /// TappableClamWithPearl at 800. Its power-up values are lower than in the squid list.
        /// </summary>
        public static ExperimentConstants ClamCollect()
        {
            // The same sequence as the killer-jelly array: decor 10, 14, 14, 17, 17, sums 12 then
            // 15, and underwater 8. Its decor therefore starts at 10 rather than the squid array's
            // 14.
            var backgrounds = new[]
                            {
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 10f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 12,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 14f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5),
                                new ChunkConstants(
                                    decorCalculationBasedOnProbability: 17f,
                                    collectibleCalculationBasedOnProbability: 5f,
                                    underwaterCalculationBasedOnProbability: 8f,
                                    underwaterProbabilitiesSum: 15,
                                    minOverlapingPercent: 0f,
                                    maxOverlapingPercent: 1f,
                                    numberOfChunkRepeatTimes: 5)
                            };
            // False, as in every factory here other than AquariumHopeless.
            const bool isUnderwater = false;

            // Holds eleven entries: the seven base types, jellyfish 100, thief jellyfish and squid
            // at 150 each, and the clam at 800. The 150 for the thief jellyfish and the 800 for
            // the clam have no f suffix. The ten non-clam values sum to 1480, so the clam's 800 is
            // a little over a third of the 2280 total.
            var obstacles = new List<ObstacleSettings>
                       {
                           new ObstacleSettings(EObstacle.TappableAquariumSpike, 100f),
                           new ObstacleSettings(EObstacle.TappableNavalMine, 100f),
                           new ObstacleSettings(EObstacle.TappableSpinningFish, 220f),
                           new ObstacleSettings(EObstacle.TappableShark, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawOnRail, 180f),
                           new ObstacleSettings(EObstacle.TappableRotatingSawInTheAir, 150f),
                           new ObstacleSettings(EObstacle.TappableBarrier, 150f),
                           new ObstacleSettings(EObstacle.TappableJellyfish, 100f),
                           new ObstacleSettings(EObstacle.TappableThiefJellyfish, 150),
                           new ObstacleSettings(EObstacle.TappableSquid, 150f),
                           new ObstacleSettings(EObstacle.TappableClamWithPearl, 800)
                       };
            // Indestructoid 60, magnet 50, speed-up and speed-down at 100 each, and antidote 20
            // are all lower than in the squid list. Antidote 20 and speed-up 100 are the lowest
            // values those two get anywhere in this file. The remaining five entries match the
            // squid list.
            var collectibles = new List<CollectibleSettings>
                       {
                           new CollectibleSettings(ECollectible.BubbledIndestructoid, 60f),
                           new CollectibleSettings(ECollectible.BubbledCornMagnet, 50f),
                           new CollectibleSettings(ECollectible.BubbledSpeedUp, 100f),
                           new CollectibleSettings(ECollectible.BubbledSpeedDown, 100f),
                           new CollectibleSettings(ECollectible.BubbledAntidote, 20f),
                           new CollectibleSettings(ECollectible.BubbledBubbledCorn, 120f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledCornCorn, 120f, isGolden: true),
                           new CollectibleSettings(ECollectible.BubbledHypnoFish, 50f, 100f, 10),
                           new CollectibleSettings(ECollectible.BubbledShrimp, 200f, 100f, 10),
                           new CollectibleSettings(ECollectible.HidingFish, 200f)
                       };

            // Returns with null effects and overPowredModulesTime. Apart from the corn-bubble
            // factory's effects array, every factory here passes null for both.
            return new ExperimentConstants(backgrounds: backgrounds,
                                           isUnderwater: isUnderwater,
                                           effects: null,
                                           availableCustomObstacles: obstacles,
                                           availableCustomCollectibles: collectibles,
                                           overPowredModulesTime: null);
        }

        #endregion
    }
}
