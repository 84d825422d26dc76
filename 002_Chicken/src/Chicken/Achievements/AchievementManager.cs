/*
 * Holds the string keys that identify achievements and passes award and pending-achievement
 * requests to the shared user template reached through GameComponents.Instance. AchievementKeys
 * gathers every key constant into one array, and AchievementsWithoutProgress holds a subset of it.
 * AwardAchievementAsync runs on the calling thread and hands the key straight to
 * UserTemplate.AwardAchievement. AddPendingAchievement instead queues its work on the UI
 * dispatcher, where it adds the key to the pending list at most once and then saves the template.
 * Cancel only sets a flag, under its own lock.
 */
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System;
using GuidRetriever;
using Chicken.Storage;
using Chicken.Utils;

namespace Chicken.Achievements
{
    public class AchievementManager : IAchievementManager, ICancelable
    {
        #region Members

        public event EventHandler<AchievementsRetrievedEventArgs> AchievementsRetrieved;
        public event EventHandler<AchievementAwardedEventArgs> AchievementAwarded;

        private bool _canceled;
        private GameComponents _components = GameComponents.Instance;
        private object _cancelLocker = new object();

        #endregion

        #region Achievement Keys

        /// <summary>
        /// Each constant is the string passed as a key to AwardAchievement or
        /// AddPendingAchievement; the two arrays below refer to these constants rather than
        /// repeating the literals.
        /// </summary>
        public const string AchievementTutorialComplete = "tutorialComplete";
        public const string AchievementFirstGoldMedal = "firstGoldMedal";
        public const string AchievementButcheryComplete = "butcheryComplete";
        public const string AchievementCemeteryComplete = "cemeteryComplete";
        public const string AchievementMilitaryComplete = "militaryComplete";
        public const string AchievementPhysicsComplete = "physicsComplete";
        public const string AchievementSurvivor = "survivor";
        public const string AchievementMagnetMaster = "magnetMaster";
        public const string AchievementGoldenChicken = "goldenChicken";
        public const string AchievementMillionCorn = "millionCorn";
        public const string AchievementStrongerThanCat = "strongerThanCat";
        public const string AchievementBreakStuff = "breakStuff";
        public const string AchievementHatesWalls = "hatesWalls";
        public const string AchievementSausageEater = "sausageEater";
        public const string AchievementMegaMultiplier = "megaMultiplier";
        public const string AchievementNoFlapping = "noFlapping";
        public const string AchievementChickenscantfly = "chickenscantfly";
        public const string AchievementCompetitiveChicken = "competitiveChicken";
        public const string AchievementExpertChicken = "expertChicken";
        public const string AchievementUsedDelayed = "usedDelayed";
        #endregion
		
		/// <summary>
		/// Lists all twenty key constants in declaration order; a new key is left out of anything
		/// that walks this array unless it is added here as well as declared above.
		/// </summary>
		public static readonly string[] AchievementKeys =
        {
            AchievementTutorialComplete,
            AchievementFirstGoldMedal,
            AchievementButcheryComplete,
            AchievementCemeteryComplete,
            AchievementMilitaryComplete, 
            AchievementPhysicsComplete,
            AchievementSurvivor,
            AchievementMagnetMaster,
            AchievementGoldenChicken,
            AchievementMillionCorn,
            AchievementStrongerThanCat,
            AchievementBreakStuff,
            AchievementHatesWalls,
            AchievementSausageEater,
            AchievementMegaMultiplier,
            AchievementNoFlapping,
            AchievementChickenscantfly,
            AchievementCompetitiveChicken,
            AchievementExpertChicken,
            AchievementUsedDelayed,
        };

        /// <summary>
        /// Twelve keys, each of which also appears in AchievementKeys.
        /// </summary>
        public static readonly string[] AchievementsWithoutProgress =
        {
            AchievementFirstGoldMedal,
            AchievementSurvivor,
            AchievementMagnetMaster,
            AchievementStrongerThanCat,
            AchievementHatesWalls,
            AchievementSausageEater,
            AchievementMegaMultiplier,
            AchievementNoFlapping,
            AchievementCompetitiveChicken,
            AchievementExpertChicken,
            AchievementUsedDelayed,
            AchievementGoldenChicken
        };

        #region Methods

        public void AwardAchievementAsync(string key)
        {
            var comps = GameComponents.Instance;
            comps.UserTemplate.AwardAchievement(key);
        }

        public void AddPendingAchievement(string achievementKey)
        {
            // The list update and save run later on the UI dispatcher thread, so this method
            // returns before the key is stored, and PendingAchievementKeys is only touched from
            // that thread here.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var storage = GameComponents.Instance.UserTemplate;
                var pending = GameComponents.Instance.UserTemplate.PendingAchievementKeys;

                // The Contains check keeps each key at most once, so two calls with the same key
                // leave a single entry.
                if (!pending.Contains(achievementKey))
                {
                    pending.Add(achievementKey);
                }

                // The template is saved even when the key was already pending.
                storage.SaveIss();
            });
        }

        public void Cancel()
        {
            // The lock serialises this write with any other code that takes _cancelLocker.
            lock (_cancelLocker)
            {
                _canceled = true;
            }
        }

        #endregion
    }
}
