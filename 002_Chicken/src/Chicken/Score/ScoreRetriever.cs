using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Chicken.Screens;
using Chicken.Utils;

namespace Chicken.Score
{
    /// <summary>
    /// The class that provides the base logic needed for score retrieval
    /// </summary>
    public abstract class ScoreRetriever : IScoresRetriever,ICancelable
    {
        #region Constants

        private struct CustomAsyncState
        {
            public LeaderboardReader LeaderboardReader;
            public SignedInGamer Gamer;
            public int DesiredPageSize;
        }

        #endregion

        #region LeaderboardIdsDictionary

        /// <summary>
        /// The leaderboards ids used for each laboratory
        /// </summary>
        public static readonly Dictionary<ELaboratoryName, ELeaderboardId> Variants = new Dictionary<ELaboratoryName,ELeaderboardId>()
        {
            {ELaboratoryName.Butchery,ELeaderboardId.ButcherySurvival},
            {ELaboratoryName.Cemetery,ELeaderboardId.CemeterySurvival },
            {ELaboratoryName.Military,ELeaderboardId.MilitarySurvival },
            {ELaboratoryName.Physics,ELeaderboardId.PhysiscsSurvival},
            {ELaboratoryName.Aquarium,ELeaderboardId.AquariumSurvival},
            {ELaboratoryName.Ninja, ELeaderboardId.NinjaSurvival},
        };

        #endregion

        #region Fields

        private bool _canceled = false;
        private object _cancelLocker = new object();

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the scores have been retrieved
        /// </summary>
        public virtual event EventHandler<ScoresRetrievedEventArgs> ScoresRetrieved;

        #endregion

        #region Public methods

        /// <summary>
        /// Cancels the scores retrieval operation
        /// </summary>
        public virtual void Cancel()
        {
            lock (_cancelLocker)
            {
                _canceled = true;
            }
        }

        /// <summary>
        /// Retrieves the first page of scores in async mode
        /// </summary>
        public virtual void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize)
        {
        }

        /// <summary>
        /// Retrieves a certain page of scores
        /// </summary>
        public virtual void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize, int pageIndex)
        {
        }

        /// <summary>
        /// In the base class, paging does nothing; derived retrievers override these methods.
        /// </summary>
        public virtual void GetNextScoresPageAsync()
        {
        }

        public virtual void GetPreviousScoresPageAsync()
        {
        }

        /// <summary>
        /// A per-frame hook; it does nothing here.
        /// </summary>
        public virtual void Update(GameTime time)
        {
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Hands over the list itself rather than a copy.
        /// </summary>
        protected virtual void PopulateScoreEntries(ScoresRetrievedEventArgs ea, List<IScore> scores)
        {
            ea.Scores = scores;
        }

        /// <summary>
        /// pageStart is the zero-based index of the page's first entry in the whole board; the
        /// ranks produced are one-based.
        /// </summary>
        protected virtual List<IScore> CreateScoresFromReaderEntries(IEnumerable<LeaderboardEntry> entries, int pageStart)
        {
            var scores = new List<IScore>();
            int count = 0;
            foreach (var entry in entries)
            {
                var newScoreEntry = CreateScoreInstance();
                PopulateRetrievedScoreEntry(newScoreEntry, entry);

                // For example, with pageStart 20 the third entry (count 2) gets rank 23.
                newScoreEntry.Rank = pageStart + count + 1;
                scores.Add(newScoreEntry);
                
                //don't forget to keep the ranking
                count++;
            }

            return scores;
        }

        protected virtual void PopulateRetrievedScoreEntry(IScore score, LeaderboardEntry entry)
        {
            // The gamertag becomes the display name and the rating becomes the score value.
            score.DisplayName = entry.Gamer.Gamertag;
            score.ScoreValue = entry.Rating;
        }

        /// <summary>
        /// Creates a new IScore instance, used overriden when a class derived from this one is not a score itself
        /// </summary>
        protected abstract IScore CreateScoreInstance();

        #endregion

        #region Static methods

        public static ELeaderboardId GetLeaderboardId(Chicken.ELaboratoryName labName,ELeaderboardType ldbType)
        {
            // Friends and global survival share the laboratory's board. A laboratory missing from
            // Variants throws KeyNotFoundException.
            if (ldbType == ELeaderboardType.SurvivalFriends || ldbType==ELeaderboardType.SurvivalGlobal)
                return ScoreRetriever.Variants[labName];

            switch (ldbType)
            {
                case Chicken.Screens.ELeaderboardType.TopScientists:
                    return ELeaderboardId.TopScientists;
                case Chicken.Screens.ELeaderboardType.EotW:
                    return ELeaderboardId.EmployeeOfTheWeek;
                case Chicken.Screens.ELeaderboardType.CotW:
                    return ELeaderboardId.ChallengeOfTheWeek;
                case Chicken.Screens.ELeaderboardType.MultiplayerChallenge:
                    return ELeaderboardId.Multiplayer;
                // Any other type maps to the Butchery survival board.
                default:
                    return ELeaderboardId.ButcherySurvival;
            }
        }
        #endregion
    }

    #region Event arguments

    /// <summary>
    /// Argument of the event raised when the scores have been retrieved
    /// </summary>
    public class ScoresRetrievedEventArgs : EventArgs
    {
        /// <summary>
        /// canceled defaults to false; Error is never set by a constructor.
        /// </summary>
        public ScoresRetrievedEventArgs(List<IScore> scores, bool canGoToHigherIndex, bool canGoToLowerIndex, int pageIndex, int pageSize,bool canceled = false)
        {
            Scores = scores;
            CanGoToHigherIndex = canGoToHigherIndex;
            CanGoToLowerIndex = canGoToLowerIndex;
            PageIndex = pageIndex;
            PageSize = pageSize;
            Canceled = canceled;
        }

        /// <summary>
        /// All fields keep their defaults, so Scores is null until it is set.
        /// </summary>
        public ScoresRetrievedEventArgs()
        {
        }

        /// <summary>
        /// The scores retrieved
        /// </summary>
        public List<IScore> Scores;

        /// <summary>
        /// Returns true if the scores reader can go to get scores from a higher indexed page
        /// </summary>
        public bool CanGoToHigherIndex;

        /// <summary>
        /// Returns true if the scores reader can go to get scores from a lower indexed page
        /// </summary>
        public bool CanGoToLowerIndex;

        /// <summary>
        /// Got canceled?
        /// </summary>
        public bool Canceled;

        /// <summary>
        /// Holds an error thrown by the retrieval process
        /// </summary>
        public Exception Error;

        /// <summary>
        /// The index of the page
        /// </summary>
        public int PageIndex;

        /// <summary>
        /// The size of the page
        /// </summary>
        public int PageSize;
    }
    #endregion
}
