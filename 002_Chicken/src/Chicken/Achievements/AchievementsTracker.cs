using System;
using System.Collections.Generic;
using System.Linq;
using EltaNix;
using Chicken.Experiments;
using Chicken.Screens.Gameplay;
using Chicken.Storage;
using Microsoft.Xna.Framework;

namespace Chicken.Achievements
{
    static class AchievementsTracker
    {
        /// <summary>
        /// Holds whatever GameComponents.Instance returned when this class was first initialized;
        /// other methods here read Instance directly.
        /// </summary>
        static GameComponents _components = GameComponents.Instance;

        #region Achievements conditions
        public const int SurvivorAchievementCheckpointsTarget = 20;
        public const int LifetimeTotalCornTarget = 50000;
        public const int LifetimeEliminatedObstaclesTarget = 1000;
        
        private const int StrongerThanCatNrOfLives = 9;
        private const int MegaNegativismTaretMulti = 100;
        private const int ExpertChickenTargetScore = 300000;
        private const int SausageEaterNrOfSausages = 5;

        public const int TargetDelayedEffectsUsed = 5;

        public const int LifetimeSlicedPandasTarget = 50;

        /// <summary>
        /// Each flag is set once an award has been requested in this process, so later calls skip
        /// the check. Nothing here resets them. Checks without a flag rely only on
        /// IsAchievementUnlocked.
        /// </summary>
        private static bool _pass20CheckpointsAwarded = false;
        private static bool _strongerThanCatAwarded = false;
        private static bool _megaMultiplierAwarded = false;
        private static bool _expertChickenAwarded = false;
        private static bool _sausageEaterAwarded = false;
        private static bool _millionCornAwarded = false;
        private static bool _breaksStuffAwarded = false;
        private static bool _delayedEffectCountAwarded = false;
        #endregion

        #region Call for achievement checks

        /// <summary>
        /// Call when a Gold medal is achieved. If it has not been unlocked already, 
        /// it checks whether the player has a Gold medal in any experiment and if yes, 
        /// it awards him the First Gold achievement.
        /// </summary>
        public static void CheckFirstGoldAchievement()
        {
            // Looks at every experiment in the user template, not only the one just finished, so a
            // Gold earned earlier still counts.
            if( !_components.UserTemplate.IsAchievementUnlocked( "firstGoldMedal" ) &&
                _components.UserTemplate.Experiments.Any( e => e.Value.MedalType == EMedalType.Gold ) )
            {
                _components.AchievementManager.AwardAchievementAsync( "firstGoldMedal" );
            }
        }

        /// <summary>
        /// Call after each end of experiment in order to keep track of laboratories
        /// completion achievements.
        /// </summary>
        /// <param name="laboratory">The laboratory in question.</param>
        public static void CheckLabCompletionAchievementsProgress( Laboratory laboratory )
        {
            string achievementKey;
            EExperiment hopeless;
            // Only these five labs have a completion achievement; any other lab returns without
            // checking anything.
            switch( laboratory.Id )
            {
                case ELaboratoryName.Hatchery:
                achievementKey = "tutorialComplete";
                // Hatchery has no hopeless experiment, so EExperiment.None is passed and only a
                // factory named None would be excluded.
                hopeless = EExperiment.None;
                break;
            case ELaboratoryName.Butchery:
                achievementKey = "butcheryComplete";
                hopeless = EExperiment.ButcheryHopeless;
                break;
            case ELaboratoryName.Cemetery:
                achievementKey = "cemeteryComplete";
                hopeless = EExperiment.CemeteryHopeless;
                break;
            case ELaboratoryName.Military:
                achievementKey = "militaryComplete";
                hopeless = EExperiment.MilitaryHopeless;
                break;
            case ELaboratoryName.Physics:
                achievementKey = "physicsComplete";
                hopeless = EExperiment.PhysicsHopeless;
                break;
            default:
                return;
            }

            if( _components.UserTemplate.IsAchievementUnlocked( achievementKey ) )
            {
                return;
            }

            var ut = GameComponents.Instance.UserTemplate;

            // Completed means every experiment except the hopeless one has some medal. All() is
            // true for an empty sequence, so a lab whose only experiment is the hopeless one
            // counts as completed.
            var labCompletedFlag = 
                AllMedalsInLab( laboratory, hopeless, ut ).All( medal => medal != EMedalType.None );

            if( labCompletedFlag )
            {
                _components.AchievementManager.AwardAchievementAsync( achievementKey );
            }
        }

        /// <summary>
        /// Call after each laboratory completion so as to keep track of Golden Chicken.
        /// This method checks whether all experiments have a Gold medal and awards the achievement if yes.
        /// </summary>
        /// <param name="laboratory">The laboratory in question.</param>
        internal static void CheckAllGoldInNonTutorialLaboratory( Laboratory laboratory )
        {
            // These labs never count toward Golden Chicken. Hatchery and Trial also have no
            // hopeless mapping, so HasAllGoldInLab would throw on them.
            if( laboratory.Id == ELaboratoryName.Hatchery ||
                laboratory.Id == ELaboratoryName.Ninja ||
                laboratory.Id == ELaboratoryName.Trial )
            {
                return;
            }

            var hasAllGold = HasAllGoldInLab( laboratory );

            if( hasAllGold )
            {
                GameComponents.Instance.AchievementManager.AwardAchievementAsync("goldenChicken");
            }
        }

        /// <summary>
        /// Checks whether all the experiments in the given laboratory have been completed with gold medal.
        /// </summary>
        /// <param name="laboratory">The laboratory in question.</param>
        /// <returns>True if all experiments in the given laboratory have been completed with gold meadal.</returns>
        private static bool HasAllGoldInLab( Laboratory laboratory )
        {
            // Callers must pass a lab that HopelessForLaboratory maps; .Value throws
            // InvalidOperationException when it returns null.
            var hopeless = HopelessForLaboratory( laboratory.Id ).Value;
            var ut = GameComponents.Instance.UserTemplate;
            var hasAllGold = AllMedalsInLab( laboratory, hopeless, ut ).All( medal => medal == EMedalType.Gold );
            return hasAllGold;
        }

        /// <summary>
        /// Call after each checkpoint pass (Survival). If the achievement has not been unlocked already, 
        /// it checks if the checkpoint ID has reached the target value and if yes it awards the Survivor achievement.
        /// </summary>
        public static void CheckPass20Checkpoints()
        {
            if( !_pass20CheckpointsAwarded && 
                !_components.UserTemplate.IsAchievementUnlocked( "survivor" ) && 
                _components.GameplayScreen.EnvironmentLevel.CurrentChunkID >= SurvivorAchievementCheckpointsTarget )
            {
                _components.AchievementManager.AwardAchievementAsync( "survivor" );
                _pass20CheckpointsAwarded = true;
            }
        }

        /// <summary>
        /// Call after each checkpoint pass (Survival). If the achievement has not been unlocked already, 
        /// it checks if the player has at least 9 lives at the end of the current chunk and if yes it awards 
        /// the Stronger than a Cat achievment.
        /// </summary>
        public static void CheckGet9Lives()
        {
            if( !_strongerThanCatAwarded &&
                !_components.UserTemplate.IsAchievementUnlocked( "strongerThanCat" ) && 
                _components.GameplayScreen.TestSubject.NumberOfLives >= StrongerThanCatNrOfLives &&
                Laboratory.IsEndless( _components.GameplayScreen.ExperimentFactory.Name ) )
            {
                _components.AchievementManager.AwardAchievementAsync( "strongerThanCat" );
                _strongerThanCatAwarded = true;
            }
        }

        /// <summary>
        /// Call after each multiplier increase (until a certain max of
        /// consecutive targets achieved without interruption).
        /// If the achievement has not been unlocked already, 
        /// it checks whether the multiplier has reached the target value and if yes it awards the 
        /// Mega Negativist achievement.
        /// </summary>
        public static void CheckMegaMultiplier()
        {
            if ( !_megaMultiplierAwarded && !_components.UserTemplate.IsAchievementUnlocked( "megaMultiplier" ) )
            {
                // Reads the live gameplay multiplier, so GameplayScreen and its ScoreKeeper must
                // exist when this is called.
                var currentMultiplier = GameComponents.Instance.GameplayScreen.ScoreKeeper.Multiplier.Value;
                if( currentMultiplier >= MegaNegativismTaretMulti )
                {
                    _components.AchievementManager.AwardAchievementAsync( "megaMultiplier" );
                    _megaMultiplierAwarded = true;
                }
            }
        }

        /// <summary>
        /// Call after each laboratory completion. If the achievement has not been unlocked already, 
        /// it checks if all the experiments earn a Gold medal and if yes it awards the 
        /// Chickens Can't Fly achievement.
        /// </summary>
        public static void CheckChickensCantFly()
        {
            if( !_components.UserTemplate.IsAchievementUnlocked( "chickenscantfly" ) )
            {
                GameComponents comps = GameComponents.Instance;
                bool allGold = true;
                // Checks Laboratories[1] to [5], so this depends on the order of
                // Campaign.Laboratories. Each of those labs must be mapped by
                // HopelessForLaboratory or HasAllGoldInLab throws.
                for( int i = 1; i < 6; i++ )
                {
                    allGold = HasAllGoldInLab( comps.Campaign.Laboratories[i] );
                    // Stop at the first lab without all gold; allGold stays false and nothing is
                    // awarded.
                    if( !allGold )
                    {
                        break;
                    }
                }

                if( allGold )
                {
                    _components.AchievementManager.AwardAchievementAsync( "chickenscantfly" );
                }
            }
        }

        /// <summary>
        /// Call after each end of experiment, check current score. If the achievement has not been unlocked already, 
        /// it checks if the final score of the player is greater than or equal to the target and if yes it 
        /// awards the Expert Chicken achievement.
        /// </summary>
        public static void CheckExpertChicken( int score )
        {
            if( !_expertChickenAwarded && 
                !_components.UserTemplate.IsAchievementUnlocked( "expertChicken" ) && 
                score >= ExpertChickenTargetScore )
            {
                _components.AchievementManager.AwardAchievementAsync( "expertChicken" );
                _expertChickenAwarded = true;
            }
        }

        /// <summary>
        /// Call after each end of experiment. If the achievement has not been unlocked already, 
        /// it checks if the number of sausage powerup collected by the player is greater than or
        /// equal to the target and if yes it awards the Sausage Eater achievement.
        /// </summary>
        public static void CheckSausageEater( int nrOfSausages )
        {
            if( !_sausageEaterAwarded &&
                !_components.UserTemplate.IsAchievementUnlocked( "sausageEater" ) && 
                nrOfSausages >= SausageEaterNrOfSausages )
            {
                _components.AchievementManager.AwardAchievementAsync( "sausageEater" );
                _sausageEaterAwarded = true;
            }
        }

        /// <summary>
        /// Call after each collectible pickup. If the achievement has not been unlocked already, 
        /// it checks if the player has collected the target number of corn pieces and if yes it 
        /// awards the A Million Corn achievement.
        /// </summary>
        internal static void CheckAMillionCorn()
        {
            var userTemplate = _components.UserTemplate;
            // The counter grows on every call, even after the award, so it stays a true lifetime
            // total. Each call counts one piece: the award comes on the 50000th call.
            userTemplate.AchievementsTemplate.LifetimeTotalCorn++;

            if( !_millionCornAwarded &&
                !_components.UserTemplate.IsAchievementUnlocked( "millionCorn" ) && 
                userTemplate.AchievementsTemplate.LifetimeTotalCorn >= LifetimeTotalCornTarget )
            {
                _components.AchievementManager.AwardAchievementAsync( "millionCorn" );
                _millionCornAwarded = true;
            }
        }

        /// <summary>
        /// Call after each obstacle/powerup is sliced. If the achievement has not been unlocked already, 
        /// it checks if the player has sliced the target number of obstacles and if yes it 
        /// awards the Break Stuff achievement.
        /// </summary>
        public static void CheckBreaksStuff()
        {
            var userTemplate = GameComponents.Instance.UserTemplate;
            // Counted before the check and on every call, even after the award; the 1000th call
            // awards Break Stuff.
            userTemplate.AchievementsTemplate.LifetimeEliminatedObstacles++;

            if( !_breaksStuffAwarded && 
                !userTemplate.IsAchievementUnlocked( "breakStuff" ) && 
                userTemplate.AchievementsTemplate.LifetimeEliminatedObstacles >= LifetimeEliminatedObstaclesTarget )
            {
                _components.AchievementManager.AwardAchievementAsync( "breakStuff" );
                _breaksStuffAwarded = true;
            }
        }

        /// <summary>
        /// Call it at the end of each multiplayer session.
        /// </summary>
        public static void CheckCompetitiveChicken()
        {
            if( !_components.UserTemplate.IsAchievementUnlocked( "competitiveChicken" ) )
            {
                // Awarded on the first call; there is no further condition.
                _components.AchievementManager.AwardAchievementAsync( "competitiveChicken" );
            }
        }

        /// <summary>
        /// Call it at the end of each powerup that has a delayed effect (Mr. Dog, Teleport, various Powerups).
        /// </summary>
        public static void CheckDelayedEffectsCount( EEffect name )
        {
            // don't check this anymore if the achievement has been unlocked
            if( _delayedEffectCountAwarded || _components.UserTemplate.IsAchievementUnlocked( "usedDelayed" ) )
                return;

            // DelayedEffectsUsed holds distinct effects only, so repeating one effect never
            // advances the count. Five different effects are needed.
            var achTemplate = _components.UserTemplate.AchievementsTemplate;

            // if the user already used this type of powerup, don't add it to the list
            if( achTemplate.DelayedEffectsUsed.Contains( name ) )
                return;

            // add the powerup type to the list
            achTemplate.DelayedEffectsUsed.Add( name );

            // if the user used the target number of different types of powerups, the achievement is unlocked
            if( achTemplate.DelayedEffectsUsed.Count >= TargetDelayedEffectsUsed )
            {
                // notify the player
                _components.AchievementManager.AwardAchievementAsync( "usedDelayed" );

                // set the flag to true so as not to check it anymore (pointlessly) for the next gameplay that ends
                _delayedEffectCountAwarded = true;
            }
        }
        #endregion

        #region Laboratory completion achievement helpers

        /// <summary>
        /// Maps each lab to its hopeless experiment. Returns null for labs not listed, for example
        /// Hatchery or Trial.
        /// </summary>
        public static EExperiment? HopelessForLaboratory(ELaboratoryName lab)
        {
            switch(lab) {
                case ELaboratoryName.Butchery:
                    return EExperiment.ButcheryHopeless;
                case ELaboratoryName.Cemetery:
                    return EExperiment.CemeteryHopeless;
                case ELaboratoryName.Military:
                    return EExperiment.MilitaryHopeless;
                case ELaboratoryName.Physics:
                    return EExperiment.PhysicsHopeless;
                case ELaboratoryName.Aquarium:
                    return EExperiment.AquariumHopeless;
                case ELaboratoryName.Ninja:
                    return EExperiment.NinjaHopeless;
            }

            return null;
        }
        
        /// <summary>
        /// Yields the user's medal for every experiment factory in the lab except the hopeless one,
        /// in factory order. Deferred: medals are read from ut only when the result is enumerated,
        /// and All() stops at the first mismatch.
        /// </summary>
        public static IEnumerable<EMedalType> AllMedalsInLab( Laboratory laboratory, EExperiment? hopeless, UserTemplate ut )
        {
            var result =
                laboratory.ExperimentFactories
                    .Where( expFactory => {
                        
                        if( hopeless.HasValue )
                        {
                            var name = expFactory.Name;
                            var hopelessValue = hopeless.GetValueOrDefault();

                            if( name == hopelessValue && hopeless.HasValue )
                            {
                                return false;
                            }
                        }
                        
                        return true; 
                    })
                    .Select( expFactory =>
                             ut.MedalForExperiment( expFactory.Name ) );

            return result;
        }

        #endregion
    }
}
