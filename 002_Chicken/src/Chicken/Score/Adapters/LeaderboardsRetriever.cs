/*
 * Places an asynchronous score source behind a per-frame polling interface for the game loop. Each
 * request method marks the retriever busy. If an initializer has not finished, the request is
 * stored, initialization is started and the request runs from the InitDone callback; otherwise it
 * runs at once. Results, failures and cancellations are all stored under one lock as
 * NewlyRetrievedScores, with HaveNewScoresThisFrame set. Update clears busy when it sees that
 * flag, and FrameEnded clears the flag, so each result is visible for one frame.
 * GlobalLeaderboardsRetriever connects this to the global score service using a GuidInitializer.
 */
using System;
using Chicken.Utils;
using Chicken.Score.Initializers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Chicken.Score.Adapters.Global;
using GlobalScores.ScoreRetrieval;
using GlobalScores;
using GlobalScores.ScoreSubmission;
using Chicken.Score.SurvivalScores;

namespace Chicken.Score.Adapters
{
	public class LeaderboardsRetriever : ILeaderboardsRetriever
	{
        #region LIBRARY
      
        /// <summary>
        /// Guards the busy, canceled and new-scores fields, which are written by the score source's
        /// completion callback as well as by the game loop.
        /// </summary>
        private object _scoresLock = new object();
        private bool _busy = false;
		private bool _canceled = false;

		protected IScoresRetriever ScoresRetriever = null;
		protected IInitializer Initializer = null;

		private bool _haveNewScoresThisFrame = false;
		private ScoresRetrievedEventArgs _newlyRetrievedScores = null;

		/// <summary>
		/// A single request. Only the fields its RequestedOp uses are filled, so next and previous
		/// requests carry no leaderboard or page.
		/// </summary>
		private class RequestInfo
		{
			public ELeaderboardId LeaderboardId;
			public int PageSize;
			public int PageIndex;
			public LeaderboardKey LeaderboardKey;
			public RequestedOperation RequestedOp;
		}

		/// <summary>
		/// Holds only the latest request waiting for initialization; a later request made before
		/// InitDone replaces it.
		/// </summary>
		private RequestInfo _requestInfo = null;

		private enum RequestedOperation
		{
			GetScores,
            GetScoresPivot,
			GetNextScores,
			GetPreviousScores
		};

		public LeaderboardsRetriever(IScoresRetriever chickenScoreRetriever, IInitializer initializer = null)
		{
			Initializer	 = initializer;
			ScoresRetriever = chickenScoreRetriever;
		
			ScoresRetriever.ScoresRetrieved += new EventHandler<ScoresRetrievedEventArgs>(ChickenScoreRetriever_ScoresRetrieved);
		}

		/// <summary>
		/// With no initializer, the retriever counts as initialized and requests run at once.
		/// </summary>
		protected bool IsInitialized
		{
			get { return Initializer == null || Initializer.IsInitialized; }
		}

		protected InitializationException InitializationError
		{
			get
			{
				if (Initializer == null)
				{
					return null;
				}
				else
				{
					return Initializer.InitializationError;
				}
			}
		}

		/// <summary>
		/// True only when an initializer exists and has reported an error.
		/// </summary>
		protected bool CannotBeInitialized
		{
			get { return Initializer != null && Initializer.InitializationError != null; }
		}

		public ScoresRetrievedEventArgs NewlyRetrievedScores
		{
			get
			{
				lock (_scoresLock)
				{
					return _newlyRetrievedScores;
				}
			}
		}

		public bool HaveNewScoresThisFrame
		{
			get
			{
				lock (_scoresLock)
				{
					return _haveNewScoresThisFrame;
				}
			}
		}

		public bool IsBusy
		{
			get
			{
				lock (_scoresLock)
				{
					return _busy;
				}
			}
			private set
			{
				lock (_scoresLock)
				{
					_busy = value;
				}
			}
		}

		public bool Canceled
		{
			get
			{
				lock (_scoresLock)
				{
					return _canceled;
				}
			}
			private set
			{
				lock (_scoresLock)
				{
					_canceled = value;
				}
			}
		}

		/// <summary>
		/// Overwrites any result not yet read, so pollers see only the latest one.
		/// </summary>
		private void ChickenScoreRetriever_ScoresRetrieved(object sender, ScoresRetrievedEventArgs e)
		{
			lock (_scoresLock)
			{
				_haveNewScoresThisFrame = true;
				_newlyRetrievedScores = e;
			}
		}

        /// <summary>
        /// Must run after Update in a frame. Clearing the flag first would leave IsBusy true until
        /// another result arrives.
        /// </summary>
        public virtual void FrameEnded(GameTime time)
		{
			lock (_scoresLock)
			{
				_haveNewScoresThisFrame = false;
			}
		 }

        /// <summary>
        /// Unsubscribing from InitDone keeps a deferred request from running. The next request
        /// clears Canceled again through SetBusyAndAssert.
        /// </summary>
        public void Cancel()
        {
            Canceled = true;
            IsBusy = false;
            if (Initializer != null)
            {
                Initializer.InitDone -= Initializer_InitDone;
            }
            ScoresRetriever.Cancel();
        }

		/// <summary>
		/// After we get scores async, we can ask for the next/previous page by calling NextScores/PreviousScores
		/// </summary>
		public void GetNextScoresPageAsync()
		{
			SetBusyAndAssert(false, true);
		
			ExecuteRequestOrDelayUntilInit(new RequestInfo() { RequestedOp = RequestedOperation.GetNextScores });
		}

		public void GetPreviousScoresPageAsync()
		{
			SetBusyAndAssert(false, true);

			ExecuteRequestOrDelayUntilInit(new RequestInfo() { RequestedOp = RequestedOperation.GetPreviousScores });
		}

		public virtual void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize)
		{
			SetBusyAndAssert(false, true);
            RequestInfo newInfo = new RequestInfo() { LeaderboardId = leaderboardId, PageSize = pageSize, RequestedOp = RequestedOperation.GetScoresPivot };

            ExecuteRequestOrDelayUntilInit(newInfo);
		}

		public virtual void GetScoresAsync(ELeaderboardId leaderboardId, int pageSize, int pageIndex)
		{	
			SetBusyAndAssert(false, true);
			RequestInfo newInfo = new RequestInfo() { LeaderboardId = leaderboardId, PageSize = pageSize, PageIndex = pageIndex, RequestedOp = RequestedOperation.GetScores };

			ExecuteRequestOrDelayUntilInit(newInfo);
		}

		/// <summary>
		/// Sets the busy flag to newValue and clears any earlier cancellation, so a new request
		/// starts fresh.
		/// </summary>
		protected void SetBusyAndAssert(bool expectedOldValue, bool newValue)
		{
			_busy = newValue;
			_canceled = false;
		}

		public virtual void Update(GameTime time)
		{
			// if we have new scores, that means we're not busy anymore and we can set that to false.
			if (_haveNewScoresThisFrame)
			{
				_busy = false;
			}
		}

		/// <summary>
		/// A cancellation or an initialization error is stored as a result, so polling callers
		/// still see the request finish; otherwise the saved request is executed.
		/// </summary>
		private void Initializer_InitDone(IInitializer sender)
		{
			Initializer.InitDone -= Initializer_InitDone;

			if (Canceled)
			{
				lock (_scoresLock)
				{
					_haveNewScoresThisFrame = true;
					_newlyRetrievedScores = new ScoresRetrievedEventArgs() { Canceled = true };
				}
			}
			else if (sender.InitializationError != null)
			{
				lock (_scoresLock)
				{
					_haveNewScoresThisFrame = true;
					_newlyRetrievedScores = new ScoresRetrievedEventArgs() { Error = sender.InitializationError };
				}
			}
			else
			{
				ExecuteRequest(_requestInfo);
			}
		}

		private void ExecuteRequestOrDelayUntilInit(RequestInfo request)
		{
			if (IsInitialized)
			{
				TryExecuteRequest(request);
			}
			else
			{
				// if not initialized, save the score's request until after we've initialized.
				_requestInfo = request;

				Initializer.InitDone += Initializer_InitDone;
				Initializer.Init();
			}
		}

		/// <summary>
		/// Rechecks initialization. If the retriever is still not initialized and no error is
		/// reported, nothing is stored and it stays busy.
		/// </summary>
		private void ExecuteRequest(RequestInfo requestInfo)
		{
			if (IsInitialized)
			{
				TryExecuteRequest(requestInfo);
			}
			else
			{
				InitializationException ex = null;
				if (InitializationError != null)
				{
					ex = InitializationError;
					SetErrorScoresData(ex);
				}
			}
		}

		private void SetErrorScoresData(InitializationException ex)
		{
			lock (_scoresLock)
			{
				_haveNewScoresThisFrame = true;
				_newlyRetrievedScores = new ScoresRetrievedEventArgs() { Error = ex };
			}
		}

		/// <summary>
		/// Any exception thrown while starting a request is stored as an error result instead of
		/// reaching the caller. One example is the InvalidOperationException the global adapter
		/// throws when paging before GetScoresAsync.
		/// </summary>
		private void TryExecuteRequest(RequestInfo request)
		{
			try
			{
				switch (request.RequestedOp)
				{ 
					case RequestedOperation.GetScores:
						ScoresRetriever.GetScoresAsync(request.LeaderboardId, request.PageSize, request.PageIndex);
						break;
					case RequestedOperation.GetScoresPivot:
						ScoresRetriever.GetScoresAsync(request.LeaderboardId, request.PageSize);
						break;
					case RequestedOperation.GetNextScores:
						ScoresRetriever.GetNextScoresPageAsync();
						break;
					case RequestedOperation.GetPreviousScores:
						ScoresRetriever.GetPreviousScoresPageAsync();
						break;
				}
			}
			catch (Exception ex)
			{
				lock (_scoresLock)
				{
					_haveNewScoresThisFrame = true;
					_newlyRetrievedScores = new ScoresRetrievedEventArgs() { Error = ex };
				}
			}
		}

		public event EventHandler<ScoresRetrievedEventArgs> ScoresRetrieved;
		#endregion
	}// end of class LeaderboardsRetriever

	/// <summary>
	/// Uses the global score service through GlobalSurvivalScoresRetrieverAdapter, with a
	/// GuidInitializer so that requests wait until the user guid is available.
	/// </summary>
	class GlobalLeaderboardsRetriever : LeaderboardsRetriever
	{
		public GlobalLeaderboardsRetriever() : 
			base(new GlobalSurvivalScoresRetrieverAdapter(new GlobalScoresRetriever(TitleSpecificSettingsReader.GlobalScoresServiceURI)), new GuidInitializer())
		{
			Initializer.InitDone += Initializer_InitDone;
		}

		/// <summary>
		/// Stays subscribed until an InitDone reports success, then copies the user id into the
		/// service retriever. The cast requires ScoresRetriever to be the adapter created in the
		/// constructor.
		/// </summary>
		void Initializer_InitDone(IInitializer sender)
		{
			if (sender.IsInitialized)
			{
				Initializer.InitDone -= Initializer_InitDone;

				WP7ServiceFramework.DataTypes.ChickenGuid userId = GameComponents.Instance.UserTemplate.UserId;

				((GlobalSurvivalScoresRetrieverAdapter)ScoresRetriever).ScoresRetriever.UserId = userId;
			}
		}

	}

}
