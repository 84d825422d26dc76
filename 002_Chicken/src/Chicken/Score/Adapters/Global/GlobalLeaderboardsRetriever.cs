/*
 * Adapts the global score web service to IScoresRetriever and turns its responses into IScore
 * lists that a score list can page through. A GetScoresAsync overload records the leaderboard,
 * page size and user in the shared RetrievalState, then sends either a user-centered request or a
 * fixed-page request. The service's completion events reach the two handlers. Each handler wraps
 * every score in a GlobalSurvivalScoreAdapter, converts the 1-based page number to a 0-based
 * index, stores the page number back in RetrievalState and raises ScoresRetrieved. The next and
 * previous page calls step from that stored page, so a GetScoresAsync call must come first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chicken.Score.SurvivalScores;
using GlobalScores.ScoreRetrieval;
using GlobalScores;
using WP7ServiceFramework.DataTypes;
using GlobalScores.ScoreSubmission;

namespace Chicken.Score.Adapters.Global
{
	/// <summary>
	/// Retrieves scores from the global web service and builds based on that a view of the model a ScoresList expects it to be.
	/// </summary>
	public class GlobalSurvivalScoresRetrieverAdapter : IScoresRetriever
	{
		#region LIBRARY
		public event EventHandler<ScoresRetrievedEventArgs> ScoresRetrieved;

		private GlobalScoresRetriever _scoresRetriever;
		public GlobalScoresRetriever ScoresRetriever
		{
			get
			{
				return _scoresRetriever;
			}
			set
			{
				_scoresRetriever = value;
			}
		}
		/// <summary>
		/// Guards _retrievalState, which the request methods replace and the completion handlers
		/// update.
		/// </summary>
		private object _retrievalStateLock = new object();
		private RetrievalState _retrievalState;

		/// <summary>
		/// Parameters of the latest request. PageNumber is 1-based and stays null until a response
		/// to this request has been handled, so paging before then repeats the user-centered
		/// request.
		/// </summary>
		private class RetrievalState
		{
			public ChickenGuid UserId;
			public int LeaderboardId;
			public int PageSize;
			public int? PageNumber;
		}

		public GlobalSurvivalScoresRetrieverAdapter(GlobalScoresRetriever retriever)
		{
			_scoresRetriever = retriever;
			_scoresRetriever.GlobalScoresRetrieved += new EventHandler<GlobalScoresRetrievedEventArgs>(_scoresRetriever_GlobalScoresRetrieved);
			_scoresRetriever.CotWScoresRetrieved += new EventHandler<CotWScoresRetrievedEventArgs>(_scoresRetriever_CotWScoresRetrieved);
		}

		/// <summary>
		/// Canceled takes priority over Error, and only a response with neither is converted.
		/// Example: PageNumber 3, PageSize 10 and TotalRecords 25 give PageIndex 2 and
		/// CanGoToLowerIndex true. CanGoToHigherIndex is false because 3 * 10 = 30 is not below 25.
		/// </summary>
		private void _scoresRetriever_CotWScoresRetrieved(object sender, CotWScoresRetrievedEventArgs e)
		{
			ScoresRetrievedEventArgs retrievedArgs = new ScoresRetrievedEventArgs();

			if (e.Canceled)
			{
				retrievedArgs.Canceled = true;
			}
			else if (e.Error != null)
			{
				retrievedArgs.Error = e.Error;
			}
			else
			{
				retrievedArgs.Scores = new List<IScore>();

				foreach (CotWScore score in e.CotWScoresReponse.CotWScores)
				{
					retrievedArgs.Scores.Add(CreateAdaptedScore(score));
				}

				retrievedArgs.PageSize = e.CotWScoresReponse.PageSize;
				retrievedArgs.PageIndex = e.CotWScoresReponse.PageNumber - 1;
				retrievedArgs.CanGoToLowerIndex = retrievedArgs.PageIndex > 0;
				retrievedArgs.CanGoToHigherIndex = (retrievedArgs.PageIndex + 1) * retrievedArgs.PageSize < e.CotWScoresReponse.TotalRecords;

				// Records the page just received so that the next and previous requests step from
				// it.
				lock (_retrievalStateLock)
				{
					_retrievalState.PageNumber = retrievedArgs.PageIndex + 1;
				}
			}

			// Raised for canceled, failed and successful results alike.
			if (ScoresRetrieved != null)
			{
				ScoresRetrieved(this, retrievedArgs);
			}
		}

		/// <summary>
		/// Does the same conversion as the CotW handler, using the global leaderboard response.
		/// Example: PageNumber 1, PageSize 10 and TotalRecords 25 give PageIndex 0 and no lower
		/// page. A higher page exists because 1 * 10 = 10 is below 25.
		/// </summary>
		void _scoresRetriever_GlobalScoresRetrieved(object sender, GlobalScoresRetrievedEventArgs e)
		{
			ScoresRetrievedEventArgs retrievedArgs = new ScoresRetrievedEventArgs();

			if (e.Canceled)
			{
				retrievedArgs.Canceled = true;
			}
			else if (e.Error != null)
			{
				retrievedArgs.Error = e.Error;
			}
			else
			{
				retrievedArgs.Scores = new List<IScore>();

				foreach (GlobalScore score in e.GlobalScoresResponse.GlobalScores)
				{
					retrievedArgs.Scores.Add(CreateAdaptedScore(score));
				}

				retrievedArgs.PageSize = e.GlobalScoresResponse.PageSize;
				retrievedArgs.PageIndex = e.GlobalScoresResponse.PageNumber - 1;
				retrievedArgs.CanGoToLowerIndex = retrievedArgs.PageIndex > 0;
				retrievedArgs.CanGoToHigherIndex = (retrievedArgs.PageIndex + 1) * retrievedArgs.PageSize < e.GlobalScoresResponse.TotalRecords;

				lock (_retrievalStateLock)
				{
					_retrievalState.PageNumber = retrievedArgs.PageIndex + 1;
				}
			}

			if (ScoresRetrieved != null)
			{
				ScoresRetrieved(this, retrievedArgs);
			}
		}

		/// <summary>
		/// Virtual so that a subclass can supply a different adapter; assigning GlobalScore is what
		/// triggers blob decoding.
		/// </summary>
		protected virtual GlobalSurvivalScoreAdapter CreateAdaptedScore(GlobalScore score)
		{
			return new GlobalSurvivalScoreAdapter() { GlobalScore = score };
		}


		/// <summary>
		/// Copies the CotW fields into a GlobalScore so both kinds of leaderboard share one adapter
		/// type. The leaderboard id is set to a fixed value rather than taken from the score.
		/// </summary>
		protected virtual GlobalSurvivalScoreAdapter CreateAdaptedScore(CotWScore score)
		{
			GlobalScore completedScore = new GlobalScore();

			completedScore.UserId = score.UserId;
			completedScore.Score = score.Score;
			completedScore.Rank = score.Rank;
			completedScore.Blob = score.Blob;
			completedScore.LeaderboarId = 9;

			return new GlobalSurvivalScoreAdapter() { GlobalScore = completedScore };
		}

		/// <summary>
		/// Asks for a page around the current user. Replacing RetrievalState leaves PageNumber null
		/// for the new request.
		/// </summary>
		public void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize)
		{
			ChickenGuid userId = GameComponents.Instance.UserTemplate.UserId;

			lock (_retrievalStateLock)
			{
				_retrievalState = new RetrievalState() { UserId = userId, LeaderboardId = (int)leaderboardId, PageSize = pageSize };
			}

			if (leaderboardId == ELeaderboardId.ChallengeOfTheWeek)
			{
				_scoresRetriever.GetCotWScoresWithPivotUserAsync(userId, pageSize);
			}
			else
			{
				_scoresRetriever.GetGlobalScoresWithPivotUserAsync(userId, (int)leaderboardId, pageSize);
			}
		}

		/// <summary>
		/// pageIndex is 0-based here, while the service takes 1-based page numbers, so index 0 asks
		/// for page 1.
		/// </summary>
		public void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize, int pageIndex)
		{
			ChickenGuid userId = GameComponents.Instance.UserTemplate.UserId;

			lock (_retrievalStateLock)
			{
				_retrievalState = new RetrievalState() { UserId = userId, LeaderboardId = (int)leaderboardId, PageSize = pageSize };
			}

			if (leaderboardId == ELeaderboardId.ChallengeOfTheWeek)
			{
				_scoresRetriever.GetCotWScoresAsync(pageSize, pageIndex + 1);
			}
			else
			{
				_scoresRetriever.GetGlobalScoresAsync((int)leaderboardId, pageSize, pageIndex + 1);
			}
		}

		/// <summary>
		/// Asks for the page after the last one received, or repeats the user-centered request when
		/// no page number has been recorded yet. Throws InvalidOperationException if no
		/// GetScoresAsync call came first.
		/// </summary>
		public void GetNextScoresPageAsync()
		{
			RetrievalState oldRetrieveState;
			lock (_retrievalStateLock)
			{
				if (_retrievalState == null)
				{
					throw new InvalidOperationException("Can't call GetNextScoresPageAsync() before GetScoresAsync()");
				}
				oldRetrieveState = _retrievalState;

				// The id is stored as an int, so it is converted back to ELeaderboardId to choose
				// between the CotW and global service calls.
				if ((ELeaderboardId)Enum.ToObject(typeof(ELeaderboardId), oldRetrieveState.LeaderboardId) == ELeaderboardId.ChallengeOfTheWeek)
				{
					if (oldRetrieveState.PageNumber.HasValue)
					{
						_scoresRetriever.GetCotWScoresAsync(oldRetrieveState.PageSize, oldRetrieveState.PageNumber.Value + 1);
					}
					else
					{
						_scoresRetriever.GetCotWScoresWithPivotUserAsync(oldRetrieveState.UserId, oldRetrieveState.PageSize);
					}
				}
				else
				{
					if (oldRetrieveState.PageNumber.HasValue)
					{
						_scoresRetriever.GetGlobalScoresAsync(oldRetrieveState.LeaderboardId, oldRetrieveState.PageSize, oldRetrieveState.PageNumber.Value + 1);
					}
					else
					{
						_scoresRetriever.GetGlobalScoresWithPivotUserAsync(oldRetrieveState.UserId, oldRetrieveState.LeaderboardId, oldRetrieveState.PageSize);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors GetNextScoresPageAsync but steps one page down from the recorded page number.
		/// </summary>
		public void GetPreviousScoresPageAsync()
		{
			RetrievalState oldRetrieveState;

			lock (_retrievalStateLock)
			{
				if (_retrievalState == null)
				{
					throw new InvalidOperationException("Can't call GetPreviousScoresPageAsync() before GetScoresAsync()");
				}
				oldRetrieveState = _retrievalState;

				if ((ELeaderboardId)Enum.ToObject(typeof(ELeaderboardId), oldRetrieveState.LeaderboardId) == ELeaderboardId.ChallengeOfTheWeek)
				{
					if (oldRetrieveState.PageNumber.HasValue)
					{
						_scoresRetriever.GetCotWScoresAsync(oldRetrieveState.PageSize, oldRetrieveState.PageNumber.Value - 1);
					}
					else
					{
						_scoresRetriever.GetCotWScoresWithPivotUserAsync(oldRetrieveState.UserId, oldRetrieveState.PageSize);
					}
				}
				else
				{
					if (oldRetrieveState.PageNumber.HasValue)
					{
						_scoresRetriever.GetGlobalScoresAsync(oldRetrieveState.LeaderboardId, oldRetrieveState.PageSize, oldRetrieveState.PageNumber.Value - 1);
					}
					else
					{
						_scoresRetriever.GetGlobalScoresWithPivotUserAsync(oldRetrieveState.UserId, oldRetrieveState.LeaderboardId, oldRetrieveState.PageSize);
					}
				}
			}
		}
		#endregion

		#region ICancelable Members

		/// <summary>
		/// Forwards cancellation to the service retriever and leaves RetrievalState as it is.
		/// </summary>
		public void Cancel()
		{
			_scoresRetriever.CancelAsync();
		}

		#endregion
	}

	/// <summary>
	/// Exposes a GlobalScore through IScore. The GlobalScore must be set, by constructor or
	/// property, before the members below are read.
	/// </summary>
	public class GlobalScoreAdapter : IScore
	{
		#region LIBRARY
		protected GlobalScore globalScore;

		public virtual GlobalScore GlobalScore
		{
			get { return globalScore; }
			set { globalScore = value; }
		}

		public GlobalScoreAdapter(GlobalScore globalScore)
		{
			this.globalScore = globalScore;
		}

		public GlobalScoreAdapter()
		{
		}

		/// <summary>
		/// Shows the user's guid as text; assignments are ignored.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return globalScore.UserId.Guid.ToString();
			}
			set
			{ }
		}

		/// <summary>
		/// ScoreValue and Rank read and write straight through to the wrapped score.
		/// </summary>
		public long ScoreValue
		{
			get
			{
				return globalScore.Score;
			}
			set
			{
				globalScore.Score = value;
			}
		}

		public int Rank
		{
			get
			{
				return globalScore.Rank;
			}
			set
			{
				globalScore.Rank = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Adds checkpoints and seconds, which are not fields of GlobalScore but are decoded from its
	/// blob each time GlobalScore is assigned.
	/// </summary>
	public class GlobalSurvivalScoreAdapter : GlobalScoreAdapter, ISurvivalScore
	{
		#region LIBRARY
		public int Checkpoints
		{ get; set; }

		public int Seconds
		{ get; set; }

		public GlobalSurvivalScoreAdapter(GlobalScore globalScore)
			: base(globalScore)
		{
		}

		public GlobalSurvivalScoreAdapter()
		{ }

		/// <summary>
		/// Overriden here because a global score contains a blob from which the checkpoints and seconds need to be retrieved.
		/// </summary>
		public override GlobalScore GlobalScore
		{
			get
			{
				return base.GlobalScore;
			}
			set
			{
				base.GlobalScore = value;

				// The blob holds two 32-bit integers, checkpoints then seconds, the layout
				// CotwScoreSubmitterHelper writes. Extra bytes are ignored. A null blob leaves
				// both properties unchanged. A blob shorter than 8 bytes makes ReadInt32 throw
				// EndOfStreamException, an IOException, which ends decoding here and keeps any
				// value already read.
				try
				{
					if (globalScore.Blob != null)
					{
						using (MemoryStream ms = new MemoryStream(globalScore.Blob, /*writeable*/false))
						{
							using (BinaryReader br = new BinaryReader(ms))
							{
								Checkpoints = br.ReadInt32();
								Seconds = br.ReadInt32();
							}
						}
					}
				}
				catch (IOException)
				{
					// if the blob has some problems, we simply discard it.
				}
			}
		}

		#endregion
	}
}
