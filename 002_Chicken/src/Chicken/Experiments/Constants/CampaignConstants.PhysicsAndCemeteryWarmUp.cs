/*
 * Builds the level settings for several experiments and registers the description entries for the
 * cemetery experiments. Each public static method builds its data from literals alone: an array of
 * ChunkConstants, an invincible flag, a permanent-effect array, an obstacle list and a collectible
 * list. It passes these, with an optional module map, to the ExperimentConstants constructor and
 * returns the result. No state is shared between the methods, and each call allocates new arrays
 * and lists, so the order of calls does not matter. CreateCemeteryDescriptions works differently:
 * it feeds fixed values to AddDescription, one call per experiment.
 */
using System.Collections.Generic;
using Chicken.Environment;
using Chicken.Experiments;
using Chicken.Modules;

using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Constants
{
    public partial class CampaignConstants
    {
        /// <summary>
        /// The obstacle and collectible lists here match PhysicsHopeless row for row except for one
        /// entry: Token takes 600.0f as its first value here and 10.0f there. The other differences
        /// from PhysicsHopeless are the chunk table, the invincible flag and the empty module
        /// dictionary.
        /// </summary>
        public static ExperimentConstants PhysicsCollectTokens()
        {
            // Four rows, where the tw, tc, to and cc labels in the comment below name the first
            // four arguments. tw goes 10, 10, 10, 12; tc goes 6, 8, 8, 8; to stays 7; cc goes 10,
            // 12, 12, 14. The three trailing values are 0.0f, 1.0f and 5 in every row. The array
            // keeps the rows in written order, so moving a row changes its position.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(10, 6, 7, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 8, 7, 12, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 8, 7, 12, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(12, 8, 7, 14, 0.0f, 1.0f, 5),
                             };

            // False here. PhysicsHopeless uses this same obstacle list with true.
            var invincible = false;

            // An empty array rather than null. CanChickenWarmUp passes null for this argument, and
            // ExperimentConstants decides whether the two are handled alike.
            var permanentEffects = new EEffect[0];

            // Seventeen obstacle kinds, each with the same four values (100.0f, 100.0f, 10, 100).
            // The same seventeen rows appear in PhysicsTimeAttack, PhysicsExtraCareful and
            // PhysicsHopeless, so a change meant for all four configurations must be made in four
            // places.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100),
                                         };

            // Thirteen collectibles, all with true as the last argument. Antidote takes 50.0f as
            // its first value and Token takes 600.0f, where the rest take 100.0f. DebugMode and
            // ShrinkRay take 10 as the fourth value, where the others take -10.
            var availableCollectibles = new List<CollectibleSettings>
                                            {
                                                new CollectibleSettings(ECollectible.Indestructoid, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.DebugMode, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.EMP, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.Dematerializer, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SlowMo, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Clone, 100.0f, 100.0f, -10, true),

                                                new CollectibleSettings(ECollectible.Token, 600.0f, 100.0f, -10, true),
                                            };

            // Passes an empty dictionary for the modules, not null. By the comment in
            // CanChickenMakeItOnItsOwn, null is what keeps the default modules enabled, so this
            // configuration does not take that route.
            return new ExperimentConstants(chunks, invincible, permanentEffects, availableObstacles, availableCollectibles,
                                           new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Uses the same seventeen obstacles as PhysicsCollectTokens. It differs in a five-row
        /// chunk table whose sixth argument falls below 1.0f, and in a collectible list without
        /// SlowMo or Clone.
        /// </summary>
        public static ExperimentConstants PhysicsTimeAttack()
        {
            // tw goes 12, 12, 15, 15, 15; tc and to both go 8, 9, 10, 10, 10; cc is 17 in every
            // row. The sixth argument falls 0.8, 0.8, 0.8, 0.7, 0.6, while every other chunk row
            // in this class uses 1.0f there.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(12, 8, 8, 17, 0.0f, 0.8f, 5),
                                 new Chicken.Environment.ChunkConstants(12, 9, 9, 17, 0.0f, 0.8f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 10, 10, 17, 0.0f, 0.8f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 10, 10, 17, 0.0f, 0.7f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 10, 10, 17, 0.0f, 0.6f, 5),
                             };

            // False, as in every method in this class except PhysicsHopeless.
            var invincible = false;

            // Empty array, the same as in PhysicsCollectTokens.
            var permanentEffects = new EEffect[0];

            // Repeats the seventeen rows of PhysicsCollectTokens entry for entry.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100),
                                             
                                         };

            // Eleven collectibles: the PhysicsCollectTokens set without SlowMo and Clone, and with
            // Token at 10.0f instead of 600.0f as its first value.
            var availableCollectibles = new List<CollectibleSettings>
                                            {
                                                new CollectibleSettings(ECollectible.Indestructoid, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.DebugMode, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.EMP, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.Dematerializer, 100.0f, 100.0f, -10, true),

                                                new CollectibleSettings(ECollectible.Token, 10.0f, 100.0f, -10, true),
                                            };

            // Like PhysicsCollectTokens, passes an empty module dictionary rather than null.
            return new ExperimentConstants(chunks, invincible, permanentEffects, availableObstacles, availableCollectibles,
                                           new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Keeps the full seventeen-obstacle list but uses a single chunk row and the shortest
        /// collectible list of the Physics configurations.
        /// </summary>
        public static ExperimentConstants PhysicsExtraCareful()
        {
            // A single row, so the array has length one. Its cc value of 40 is the largest in this
            // class, against tw 15, tc 8 and to 8.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(15, 8, 8, 40, 0.0f, 1.0f, 5),
                             };

            // False, as in the other Physics configurations apart from PhysicsHopeless.
            var invincible = false;

            // Empty array rather than null.
            var permanentEffects = new EEffect[0];

            // The same seventeen obstacle rows as the other Physics methods, all with identical
            // values.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100),
                                         };

            // Six collectibles. Indestructoid, Antidote, EMP, Dematerializer, SlowMo, Clone and
            // Token from the PhysicsCollectTokens list are left out. DebugMode and ShrinkRay again
            // carry 10 as the fourth value, where the others carry -10.
            var availableCollectibles = new List<CollectibleSettings>
                                            {
                                                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.DebugMode, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, 10, true),
                                            };

            // Passes an empty module dictionary, not the null that keeps the default modules.
            return new ExperimentConstants(chunks, invincible, permanentEffects, availableObstacles, availableCollectibles,
                                           new Dictionary<EModule, ModuleSettings>());
        }

        /// <summary>
        /// Differs from the other Physics configurations in three ways. tc and to are 1 in every
        /// chunk row, no collectible list is passed, and the modules argument is null.
        /// </summary>
        public static ExperimentConstants CanChickenMakeItOnItsOwn()
        {
            // Four rows with tc and to fixed at 1. tw goes 10, 10, 15, 15 and cc goes 10, 10, 12,
            // 12.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(10, 1, 1, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 1, 1, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 1, 1, 12, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 1, 1, 12, 0.0f, 1.0f, 5),
                             };

            // Empty array. No invincible variable is declared here; the flag is passed as a
            // literal false in the return statement.
            var permanentEffects = new EEffect[0];

            // Thirteen obstacles: the seventeen used by PhysicsCollectTokens minus the three
            // Switched kinds and Wormhole. Every row keeps the values 100.0f, 100.0f, 10, 100.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100),
                                         };

            // The collectible list is null rather than an empty list. As with a null
            // permanentEffects, ExperimentConstants decides what null means for this argument.
            return new ExperimentConstants(chunks, false, permanentEffects, availableObstacles, null,
                                           // Null to have default modules enabled
                                           null);
        }

        /// <summary>
        /// Registers one description per cemetery experiment through AddDescription. In most calls
        /// the second argument repeats the count held in the goal clip, and it is 0 for each
        /// SurviveGoal. Editing a goal count therefore means editing that argument too. The third
        /// argument is half the fourth in most rows, for example 150 and 300 or 5000 and 10000.
        /// CemeteryPopcorn (2000, 3000) and CemeteryTimeAttack (3000, 5000) do not follow that
        /// pattern.
        /// </summary>
        private static void CreateCemeteryDescriptions()
        {
            // SurviveGoal carries no count, so the second argument is 0.
            AddDescription(EExperiment.CemeteryWarmUp, 0, 150, 300, new ClipDescription("cemetery_warmup"), ClipDescription.SurviveGoal);
            AddDescription(EExperiment.IsChickenAfraidOfCemeteries, 0, 300, 600, new ClipDescription("cemetery_afraid"), ClipDescription.SurviveGoal);
            // The second argument, 1, equals the threshold passed to CountObjectiveGreaterThan for
            // "star_w_glow".
            AddDescription(EExperiment.CanChickenAvoidThieves, 1, 200, 400, new ClipDescription("cemetery_thieves"), ClipDescription.CountObjectiveGreaterThan("star_w_glow", 1));
            // 15 appears both as the second argument and as the "witch_preview" count, so the two
            // values must change together.
            AddDescription(EExperiment.CanChickenAvoidWitches, 15, 300, 600, new ClipDescription("cemetery_witches"), ClipDescription.CountObjective("witch_preview", 15));
            AddDescription(EExperiment.WhoYouGonnaCall, 10, 1000, 2000, new ClipDescription("cemetery_ghostbuster"), ClipDescription.CountObjective("cemetery_destroy", 10));
            // The required count is written twice: as the int 60 and as the string "60" in the
            // LiveText layer under "required_count". Nothing ties the two together, so both must
            // be edited by hand.
            AddDescription(EExperiment.IsChickenAfraidOfFire, 60, 1500, 3000, new ClipDescription("cemetery_fire"), new ClipDescription("goal_burn", new LayerConfiguration(LayerType.LiveText, "required_count", "60")));
            // The 200 matches the "PopcornMotion" count. The pair 2000 and 3000 is one of the two
            // rows where the third argument is not half the fourth.
            AddDescription(EExperiment.CemeteryPopcorn, 200, 2000, 3000, new ClipDescription("cemetery_popcorn"), ClipDescription.CountObjective("PopcornMotion", 200));
            // The goal_poison clip carries no count, so the 30 in the second argument is not
            // repeated anywhere in the goal.
            AddDescription(EExperiment.DoesChickenLikeRasputin, 30, 1250, 2500, new ClipDescription("cemetery_poison"), new ClipDescription("goal_poison"));
            AddDescription(EExperiment.CanChickenCreateLife, 150, 3000, 6000, new ClipDescription("cemetery_frankencorn"), ClipDescription.CountObjective("franken_corn", 150));
            // The count of 5 matches the "HypnoChickenMotion" objective.
            AddDescription(EExperiment.ChickenHypnosis, 5, 5000, 10000, new ClipDescription("cemetery_hypno"), ClipDescription.CountObjective("HypnoChickenMotion", 5));
            AddDescription(EExperiment.SurvivePoxes, 0, 5000, 10000, new ClipDescription("cemetery_poxes"), ClipDescription.SurviveGoal);
            // The intro clip is built with QuickReplace rather than a clip name. The
            // "CemeteryToken" string appears in both clip calls, and the goal count of 10 matches
            // the second argument.
            AddDescription(EExperiment.CemeteryCollectTokens, 10, 3000, 6000, ClipDescription.QuickReplace("tokens", "token_item", "CemeteryToken"), ClipDescription.CountObjective("CemeteryToken", 10));
            // Like the thieves entry, a greater-than goal, here with threshold 0 on "clock_PH" and
            // 0 as the second argument.
            AddDescription(EExperiment.CemeteryTimeAttack, 0, 3000, 5000, new ClipDescription("timeattack"), ClipDescription.CountObjectiveGreaterThan("clock_PH", 0));
            // A survive goal, so the second argument is 0, with 350 as half of 700.
            AddDescription(EExperiment.CemeteryExtraCareful, 0, 350, 700, new ClipDescription("cemetery_extracareful"), ClipDescription.SurviveGoal);
        }

        /// <summary>
        /// Unlike the Physics methods, every obstacle here takes 0 as its last value instead of
        /// 100, and permanentEffects and modules are both null.
        /// </summary>
        public static ExperimentConstants CanChickenWarmUp()
        {
            // tc stays at 5 in every row, while to falls from 8 to 7 after the first row. tw
            // climbs 9, 10, 11, 12 and cc climbs 8, 9, 10, 10.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(9, 5, 8, 8, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 5, 7, 9, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(11, 5, 7, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(12, 5, 7, 10, 0.0f, 1.0f, 5)
                             };

            // False, matching every configuration here except PhysicsHopeless.
            var invincible = false;

            // Null, not the empty array the other methods pass. ExperimentConstants decides how a
            // null array is treated, so replacing it with new EEffect[0] may not be neutral.
            EEffect[] permanentEffects = null;

            // Eight obstacles, all with 100.0f, 100.0f, 10 and a last value of 0. ZombieSpike,
            // Darkness, Barrier, SpiderWeb and CemeteryChopper appear in no other list in this
            // class.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.ZombieSpike, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.Darkness, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.Barrier, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.SpiderWeb, 100.0f, 100.0f, 10, 0),
                                             new ObstacleSettings(EObstacle.CemeteryChopper, 100.0f, 100.0f, 10, 0),
                                         };

            // Six collectibles. Lantern is the only one with 10 as its fourth value, and Antidote
            // keeps the 50.0f first value it has in every list here.
            var availableCollectibles = new List<CollectibleSettings>
                                         {
                                             new CollectibleSettings(ECollectible.Indestructoid, 100.0f, 100.0f, -10, true),
                                             new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true),
                                             new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true),
                                             new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true),
                                             new CollectibleSettings(ECollectible.Lantern, 100.0f, 100.0f, 10, true),
                                             new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true),
                                         };

            // Modules passed as null, which by the comment in CanChickenMakeItOnItsOwn keeps the
            // default modules enabled.
            return new ExperimentConstants(chunks, invincible, permanentEffects, availableObstacles, availableCollectibles, null);
        }

        /// <summary>
        /// Has the longest chunk table in this class. Several obstacle and collectible rows here
        /// use values that differ from the uniform Physics lists.
        /// </summary>
        public static ExperimentConstants Escape()
        {
            // Ten rows. to falls 7, 6, 5, 5, 4 and then stays at 4. tw rises 8, 8, 10, 10, 14, 14,
            // 14, 15, 15, 15. tc jumps from 4 to 8 at the third row, and cc stays 10 throughout.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(8, 4, 7, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(8, 4, 6, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 8, 5, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 8, 5, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(14, 8, 4, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(14, 8, 4, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(14, 8, 4, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 8, 4, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 8, 4, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 8, 4, 10, 0.0f, 1.0f, 5),
                             };

            // False, as elsewhere except PhysicsHopeless.
            var invincible = false;

            // Empty array rather than null.
            var permanentEffects = new EEffect[0];

            // Sixteen obstacles, with RotatingSawInTheAir left out. RotatingSawOnRail, TeslaCoil
            // and AnimatedBarrier take 250.0f as the first value instead of 100.0f. Singularity
            // takes 100 instead of 10 as its fourth value.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 250.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TeslaCoil, 250.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AnimatedBarrier, 250.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 100, 100),
                                             new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100),
                                         };

            // Eleven collectibles, with no DebugMode or Token. Indestructoid, at 25.0f, and
            // SpeedDown are the only entries in this class with false as the last argument.
            // RandomCollectible, ShrinkRay and Clone carry 10 as the fourth value.
            var availableCollectibles = new List<CollectibleSettings>
                                            {
                                                new CollectibleSettings(ECollectible.Indestructoid, 25.0f, 100.0f, -10, false),
                                                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, false),
                                                new CollectibleSettings(ECollectible.EMP, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Dematerializer, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.SlowMo, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Clone, 100.0f, 100.0f, 10, true),
                                            };

            // Modules passed as null, the case the comments in this class tie to the default
            // modules.
            return new ExperimentConstants(chunks, invincible, permanentEffects, availableObstacles, availableCollectibles, null);
        }
        
        /// <summary>
        /// Same obstacle and collectible lists as PhysicsCollectTokens, except that Token's first
        /// value is 10.0f here. The chunk table is longer and invincible is true.
        /// </summary>
        public static ExperimentConstants PhysicsHopeless()
        {
            // Nine rows. tw grows from 10 to 20, tc and to move together from 6 to 9, and cc rises
            // from 10 to 17.
            var chunks = new Chicken.Environment.ChunkConstants[]
                             {
                                 // tw tc to cc
                                 new Chicken.Environment.ChunkConstants(10, 6, 6, 10, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(10, 8, 8, 12, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(12, 8, 8, 12, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(13, 8, 8, 14, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(14, 8, 8, 14, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(14, 9, 9, 15, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(15, 9, 9, 15, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(17, 9, 9, 17, 0.0f, 1.0f, 5),
                                 new Chicken.Environment.ChunkConstants(20, 9, 9, 17, 0.0f, 1.0f, 5),
                             };

            // The only configuration in this class with invincible set to true.
            var invincible = true;

            // Empty array rather than null.
            var permanentEffects = new EEffect[0];

            // The same seventeen uniform obstacle rows as the other Physics methods.
            var availableObstacles = new List<ObstacleSettings>
                                         {
                                             new ObstacleSettings(EObstacle.RotatingSaw, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawInTheAir, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RotatingSawOnRail, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.PhysicsSpike, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AnimatedBarrier, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Singularity, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.RadioactiveCloud, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.QuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.TeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.SwitchedQuantumBeamGun, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTargetingLaser, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.SwitchedTeslaCoil, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Drone, 100.0f, 100.0f, 10, 100),

                                             new ObstacleSettings(EObstacle.Wormhole, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.AntigravityField, 100.0f, 100.0f, 10, 100),
                                             new ObstacleSettings(EObstacle.EnhancedGravityField, 100.0f, 100.0f, 10, 100),
                                         };

            // Thirteen entries, identical to PhysicsCollectTokens except Token, which uses 10.0f
            // here against 600.0f there.
            var availableCollectibles = new List<CollectibleSettings>
                                            {
                                                new CollectibleSettings(ECollectible.Indestructoid, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.CornMagnet, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedUp, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SpeedDown, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Antidote, 50.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.RandomCollectible, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.DebugMode, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.EMP, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.ShrinkRay, 100.0f, 100.0f, 10, true),
                                                new CollectibleSettings(ECollectible.Dematerializer, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.SlowMo, 100.0f, 100.0f, -10, true),
                                                new CollectibleSettings(ECollectible.Clone, 100.0f, 100.0f, -10, true),

                                                new CollectibleSettings(ECollectible.Token, 10.0f, 100.0f, -10, true),
                                            };

            // Unlike PhysicsCollectTokens, which passes an empty dictionary, this passes null.
            return new ExperimentConstants(chunks, invincible, permanentEffects, availableObstacles, availableCollectibles,
                                           // Null to have default modules enabled
                                           null);
        }

    }
}
