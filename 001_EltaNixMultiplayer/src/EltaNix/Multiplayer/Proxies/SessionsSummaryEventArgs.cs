/*
 * Event payload with the session summaries returned for a user's summary query.
 */
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace EltaNix.Multiplayer.Proxies
{
    public class SessionsSummaryEventArgs : MultiplayerEventArgs
    {
        public GameSessionSummary[] SessionSummaries { get; set; }
    }
}
