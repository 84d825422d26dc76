/*
 * Fetches the top 500 entries of three leaderboards (survival friends, survival global and
 * challenge of the week) through asynchronous retrievers, and answers rank and total queries
 * against the stored lists. A Get...Snapshot call clears the board's list and starts a fetch.
 * Update must then be called every frame, because it is the only place that picks up finished
 * results, turns them into ScoreSnapshot lists and raises the matching event. Each list has its
 * own lock, which is also used by that board's busy check. Rank lookups binary-search the values
 * as a descending sequence, so lists must arrive sorted highest first.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Score.SurvivalScores;
using Microsoft.Xna.Framework.GamerServices;
using Chicken.Score.Adapters;
using Chicken.Score.Initializers;
using Microsoft.Xna.Framework;
using Chicken.Experiments;
using GlobalScores.Exceptions;
using WP7ServiceFramework.DataTypes;
using Chicken.Screens;

#endregion

namespace Chicken.Score
{
    internal class ScoresSnapshotRetriever
    {
        /// <summary>
        /// Holds the same three retrievers as the properties below, so Update and CancelAll can
        /// loop over all of them.
        /// </summary>
        private List<ILeaderboardsRetriever> _retrievers;

        private ILeaderboardsRetriever GlobalScoresRetriever { get; set; }

        private ILeaderboardsRetriever FriendsScoresRetriever { get; set; }

        private ILeaderboardsRetriever CotWScoresRetriever { get; set; }


        /// <summary>
        /// Compared with the experiment name to decide whether the survival lists already held can
        /// be reused instead of fetched again.
        /// </summary>
        public EExperiment LastSurvivalLevelPlayed { get; set; }

        private List<ScoreSnapshot> _globalScoresValues;

        /// <summary>
        /// The lock only covers reading or swapping the reference. Callers receive the list itself
        /// and read it without the lock.
        /// </summary>
        public List<ScoreSnapshot> GlobalScoresValues
        {
            get
            {
                lock (_globalScoresLock)
                {
                    return _globalScoresValues;
                }
            }
            set
            {
                lock (_globalScoresLock)
                {
                    _globalScoresValues = value;
                }
            }
        }


        private List<ScoreSnapshot> _friendsScoresValues;

        public List<ScoreSnapshot> FriendsScoresValues
        {
            get
            {
                lock (_friendsScoresLock)
                {
                    return _friendsScoresValues;
                }
            }
            set
            {
                lock (_friendsScoresLock)
                {
                    _friendsScoresValues = value;
                }
            }
        }

        private List<ScoreSnapshot> _cotWScoresValues;

        public List<ScoreSnapshot> CotWScoresValues
        {
            get
            {
                lock (_cotWScoresLock)
                {
                    return _cotWScoresValues;
                }
            }
            set
            {
                lock (_cotWScoresLock)
                {
                    _cotWScoresValues = value;
                }
            }
        }

        #region Events

        public event EventHandler<ScoresSnapshotEventArgs> FriendsScoresSnapshotRetrieved;

        public event EventHandler<ScoresSnapshotEventArgs> GlobalScoresSnapshotRetrieved;

        public event EventHandler<ScoresSnapshotEventArgs> CotWScoresSnapshotRetrieved;

        #endregion

        #region Constructors

        public ScoresSnapshotRetriever()
        {
            _retrievers = new List<ILeaderboardsRetriever>(3);
            // Friends scores come through a survival-specific adapter. The global and challenge
            // boards each get their own GlobalLeaderboardsRetriever instance, so the two fetches
            // never share a retriever.
            _retrievers.Add(FriendsScoresRetriever = new SurvivalLeaderboardsRetriever(new SurvivalScoresRetriever()));
            _retrievers.Add(GlobalScoresRetriever = new GlobalLeaderboardsRetriever());
            _retrievers.Add(CotWScoresRetriever = new GlobalLeaderboardsRetriever());
        }
        #endregion

        public void GetSurvivalScoresSnapshot(ExperimentFactory expFactory, bool forced = false)
        {
            GetFriendsScoresSnapshot(expFactory, forced);
            GetGlobalScoresSnapshot(expFactory, forced);
        }

        public void GetFriendsScoresSnapshot(ExperimentFactory expFactory, bool forced = false)
        {
            // Experiments that are not endless cause nothing at all: no fetch and no event.
            if (Laboratory.IsEndless(expFactory.Name))
            {
                // A fetch runs when forced, or when the experiment differs from
                // LastSurvivalLevelPlayed. Otherwise the event fires at once with empty arguments,
                // neither canceled nor errored, so listeners use the list already held.
                if (forced || LastSurvivalLevelPlayed != expFactory.Name)
                {
                    // Clearing the list first makes totals and positions return null until the new
                    // results arrive through Update.
                    FriendsScoresValues = null;

                    IsSurvivalCanceled = false;
                    var id = ScoreRetriever.GetLeaderboardId(expFactory.Laboratory.Id,
                                                             ELeaderboardType.SurvivalFriends);
                    FriendsScoresRetriever.GetScoresAsync(id, TopXScores, 0);
                }
                else
                {
                    var e = new ScoresSnapshotEventArgs();
                    if (FriendsScoresSnapshotRetrieved != null)
                        FriendsScoresSnapshotRetrieved(this, e);
                }
            }
        }

        public void GetGlobalScoresSnapshot(ExperimentFactory expFactory, bool forced = false)
        {
            if (Laboratory.IsEndless(expFactory.Name))
            {
                if (forced || LastSurvivalLevelPlayed != expFactory.Name)
                {
                    GlobalScoresValues = null;

                    IsSurvivalCanceled = false;
                    var id = ScoreRetriever.GetLeaderboardId(expFactory.Laboratory.Id, ELeaderboardType.SurvivalGlobal);
                    GlobalScoresRetriever.GetScoresAsync(id, TopXScores, 0);
                }
                else
                {
                    var e = new ScoresSnapshotEventArgs();
                    if (GlobalScoresSnapshotRetrieved != null)
                        GlobalScoresSnapshotRetrieved(this, e);
                }
            }
        }

        /// <summary>
        /// Unlike the survival boards, this always refetches, with no endless check and no reuse of
        /// the held list.
        /// </summary>
        public void GetCotWScoresSnapshot()
        {
            CotWScoresValues = null;

            IsCotWCanceled = false;
            CotWScoresRetriever.GetScoresAsync(ELeaderboardId.ChallengeOfTheWeek, TopXScores, 0);
        }

        #region Scores retrieving handlers

        public void Update(GameTime gameTime)
        {
            // All retrievers are updated first, then their results are consumed, and FrameEnded is
            // called last. This way HaveNewScoresThisFrame and NewlyRetrievedScores are read after
            // every retriever has updated and before any has its frame ended.
            for (var i = 0; i < _retrievers.Count; i++)
                _retrievers[i].Update(gameTime);

            // The backing field is passed by ref together with its own lock, so the handler swaps
            // the list under the same lock the property uses.
            if (FriendsScoresRetriever.HaveNewScoresThisFrame)
                OnNewScoresRetrieved(FriendsScoresRetriever.NewlyRetrievedScores, ref _friendsScoresValues,
                                     FriendsScoresSnapshotRetrieved, _friendsScoresLock);

            if (GlobalScoresRetriever.HaveNewScoresThisFrame)
                OnNewScoresRetrieved(GlobalScoresRetriever.NewlyRetrievedScores, ref _globalScoresValues,
                                     GlobalScoresSnapshotRetrieved, _globalScoresLock);

            if (CotWScoresRetriever.HaveNewScoresThisFrame)
                OnNewScoresRetrieved(CotWScoresRetriever.NewlyRetrievedScores, ref _cotWScoresValues,
                                     CotWScoresSnapshotRetrieved, _cotWScoresLock);

            for (int i = 0; i < _retrievers.Count; i++)
                _retrievers[i].FrameEnded(gameTime);
        }

        /// <summary>
        /// Turns one retrieval result into a list and an event. Cancellation sets Canceled, an
        /// error is passed on in Error, and only a success replaces the list; the event is raised
        /// in all three cases. On cancellation or error the list keeps what it held, which is null
        /// after a fetch started by this class.
        /// </summary>
        private void OnNewScoresRetrieved(ScoresRetrievedEventArgs e, ref List<ScoreSnapshot> scoreValues,
                                          EventHandler<ScoresSnapshotEventArgs> eh, object locker)
        {
            var ssceargs = new ScoresSnapshotEventArgs();

            if (e.Canceled)
            {
                ssceargs.Canceled = true;
            }
            else if (e.Error != null)
            {
                // Rethrowing sorts the error by type, but every catch stores the same exception
                // and the last one takes any other type. So nothing escapes, and Error always ends
                // up being e.Error.
                try
                {
                    throw e.Error;
                }
                catch(InvalidOperationException ioe)
                {
                    ssceargs.Error = ioe;
                }  
                catch (GlobalScoresRetrievalException gsre)
                {
                    ssceargs.Error = gsre;
                }
                catch (GlobalScoresDeserializationException gsde)
                {
                    ssceargs.Error = gsde;
                }
                catch (XBLSignInInitializationException xbxe)
                {
                    ssceargs.Error = xbxe;
                }
                catch (InitializationException ie)
                {
                    ssceargs.Error = ie;
                }
                catch (GameUpdateRequiredException gure)
                {
                    ssceargs.Error = gure;
                }
                catch (NetworkNotAvailableException nae)
                {
                    ssceargs.Error = nae;
                }
                catch (Exception ex)
                {
                    ssceargs.Error = ex;
                }
            }
            else
            {
                // Each entry's ScoreValue becomes Value and its DisplayName becomes Id. The order
                // of e.Scores is kept, and the binary searches in GetScorePosition rely on it
                // being highest first.
                lock (locker)
                    scoreValues = (from sv in e.Scores
                                    select new ScoreSnapshot {Value = sv.ScoreValue, Id = sv.DisplayName}).ToList();
            }

            if (eh != null)
                eh.Invoke(this, ssceargs);
        }

        #endregion

        #region Cancelling the retrieval

        private object _survivalCancelLock = new object();
        private bool _isSurvivalCanceled;

        /// <summary>
        /// Stops the friends, global and challenge-of-the-week fetches alike.
        /// </summary>
        public void CancelAll()
        {
            IsSurvivalCanceled = true;
            for (var i = 0; i < _retrievers.Count; i++)
                _retrievers[i].Cancel();
        }

        /// <summary>
        /// Leaves the challenge-of-the-week retrieval running.
        /// </summary>
        public void CancelSurvival()
        {
            IsSurvivalCanceled = true;
            FriendsScoresRetriever.Cancel();
            GlobalScoresRetriever.Cancel();
        }

        ///<remarks>There is no way to cancel only friends</remarks>
        private bool IsSurvivalCanceled
        {
            set { lock (_survivalCancelLock) _isSurvivalCanceled = value; }
        }



        private object _cotWCancelLock = new object();
        private bool _isCotWCanceled;

        public void CancelCotW()
        {
            IsSurvivalCanceled = true;
            CotWScoresRetriever.Cancel();
        }

        private bool IsCotWCanceled
        {
            set { lock (_cotWCancelLock) _isCotWCanceled = value; }
        }

        #endregion

        #region Score retrieval methods

        public int? GetGlobalTotal()
        {
            // Null means no list is held: before any fetch, while a fetch is under way, or after a
            // canceled or failed one. A number counts only the entries received, not the whole
            // leaderboard.
            return GlobalScoresValues != null ? GlobalScoresValues.Count() : (int?) null;
        }

        public int? GetFriendsTotal()
        {
            return FriendsScoresValues != null ? FriendsScoresValues.Count() : (int?) null;
        }

        public int? GetCotWTotal()
        {
            return CotWScoresValues != null ? CotWScoresValues.Count() : (int?) null;
        }

        /// <summary>
        /// Number of top entries requested for every board, so a player ranked below this cannot be
        /// found by ID.
        /// </summary>
        public const int TopXScores = 500;

        #region GetPosition

        /// <summary>
        /// Without a score, the player is looked up by ID. A null user falls back to ranking a
        /// score of 0.
        /// </summary>
        public int? GetGlobalPosition(ChickenGuid userId)
        {
            return GetScorePosition(GlobalScoresValues, 0L, userId == null ? null : userId.Guid.ToString(), false);
        }

        /// <summary>
        /// With a score, the rank is computed from that value alone, so a score not yet on the
        /// board still gets the place it would take.
        /// </summary>
        public int? GetGlobalPosition(ChickenGuid userId, long score)
        {
            return GetScorePosition(GlobalScoresValues, score, userId == null ? null : userId.Guid.ToString(), true);
        }

        public int? GetFriendsPosition(string gamerTag)
        {
            return GetScorePosition(FriendsScoresValues, 0L, gamerTag, false);
        }

        public int? GetFriendsPosition(string gamerTag, long score)
        {
            return GetScorePosition(FriendsScoresValues, score, gamerTag, true);
        }

        public int? GetCotWPosition(ChickenGuid userId)
        {
            return GetScorePosition(CotWScoresValues, 0L, userId == null ? null : userId.Guid.ToString(), false);
        }

        public int? GetCotWPosition(ChickenGuid userId, long score)
        {
            return GetScorePosition(CotWScoresValues, score, userId == null ? null : userId.Guid.ToString(), true);
        }

        /// <summary>
        /// Returns a 1-based rank, or null when no list is held. The score path runs when dynamic
        /// is true or no ID is given; otherwise the ID is looked up.
        /// </summary>
        public int? GetScorePosition(List<ScoreSnapshot> scores, long score, string id, bool dynamic)
        {
            if (scores == null)
                return null;

            var scoreVals = (from scr in scores select scr.Value).ToList();

            if (string.IsNullOrEmpty(id) || dynamic)
            {
                // ReverseComparer makes the search treat the values as descending. Take the values
                // 900, 500, 100. Score 500 is found at index 1, giving rank 2. Score 700 is
                // missing, and its complement gives insertion index 1, also rank 2. Score 1000
                // gives rank 1, and score 50 falls past the last entry, index 3, rank 4. When
                // scores tie, a found value may land on any of the equal entries.
                var ind = scoreVals.BinarySearch(score, new ReverseComparer<long>());
                int position;
                if (ind >= 0)
                    position = ind;
                else if (ind == ~scores.Count)
                    position = scores.Count;
                else
                    position = ~ind;

                return position + 1;
            }
            else
            {
                // Finds the first snapshot whose ID matches exactly, using an ordinal,
                // case-sensitive comparison, and ranks its value. A player not among the fetched
                // entries gets null.
                var s = scores.FirstOrDefault(ss => ss.Id.Equals(id));
                if (s != null)
                    return scoreVals.BinarySearch(s.Value, new ReverseComparer<long>()) + 1;

                return null;
            }
        }

        /// <summary>
        /// Take 500 entries. Position 3 gives "3/500". Position 501, or no position, gives
        /// Strings.GreaterThan followed by 500. A total of 0, or no total, gives the error text.
        /// </summary>
        public string GetPositionString(int? totalEntries, int? position)
        {
            string positionText;
            if (totalEntries.HasValue)
            {
                if (position.HasValue && position <= totalEntries && position.HasValue && totalEntries.HasValue)
                    positionText = position + "/" + totalEntries;
                else
                    positionText = totalEntries > 0 && totalEntries.HasValue
                                       ? string.Format("{0} {1}", Strings.GreaterThan, totalEntries)
                                       : Strings.LdbPositionError;
            }
            else
                positionText = Strings.LdbPositionError;

            return positionText;
        }

        #endregion

        #endregion

        #region Busy checks

        /// <summary>
        /// Shared with GlobalScoresValues, so the busy check waits while a result list is being
        /// swapped.
        /// </summary>
        private object _globalScoresLock = new object();

        public bool IsBusyWithGlobal
        {
            get { lock (_globalScoresLock) return GlobalScoresRetriever.IsBusy; }
        }

        private object _friendsScoresLock = new object();

        public bool IsBusyWithFriends
        {
            get { lock (_friendsScoresLock) return FriendsScoresRetriever.IsBusy; }
        }

        private object _cotWScoresLock = new object();

        public bool IsBusyWithCotW
        {
            get { lock (_cotWScoresLock) return CotWScoresRetriever.IsBusy; }
        }

        /// <summary>
        /// True while any of the three boards is still fetching.
        /// </summary>
        public bool IsBusy
        {
            get { return IsBusyWithGlobal || IsBusyWithFriends || IsBusyWithCotW; }
        }

        #endregion
    }
}
