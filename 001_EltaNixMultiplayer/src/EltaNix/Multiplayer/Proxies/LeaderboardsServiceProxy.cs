/*
 * Posts a player's leaderboard rankings and reports completion through
 * LeaderboardResultsSubmitted. The URI fragment comes from UriCreator, the body from
 * DataObjectsFactory, and a fresh MultiplayerClient sends it as a POST. The inherited
 * GenericCallback turns the client's result into event data.
 */
using System;
using System.Collections.Generic;
using EltaNix.Multiplayer.Client;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.DataObjects.Leaderboards;

namespace EltaNix.Multiplayer.Proxies
{
    public class LeaderboardsServiceProxy : ServiceProxy
    {
        public event EventHandler<MultiplayerEventArgs> LeaderboardResultsSubmitted;

        public LeaderboardsServiceProxy(Uri serviceUri, Uri audienceUri) : base(serviceUri, audienceUri)
        {
        }

        public void SubmitLeaderboardResultsAsync(uint titleId, int leaderboardId, ulong xuid, IEnumerable<Ranking> rankings, object state = null, CancelToken cancelToken = null)
        {
            var client = new MultiplayerClient(serviceUri, audienceUri);
            string uriFragment = UriCreator.MakeUriAccessLeaderboardRatings(titleId, leaderboardId, xuid);
            string dataObject = DataObjectsFactory.CreateRankingsObject(rankings);
            // No parsing action is passed, so a successful submission raises the event with only
            // State set. Cancellation and errors arrive through the same event.
            client.PerformRequestAsync(uriFragment, "POST", result => GenericCallback(result, LeaderboardResultsSubmitted), dataObject: dataObject, state: state, cancelToken: cancelToken);
        }
    }
}
