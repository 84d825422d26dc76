/*
 * Frame-driven, cancelable score retriever: updated each frame, it flags new scores and busy
 * status, and exposes the newly retrieved scores.
 */
using Microsoft.Xna.Framework;
using Chicken.Utils;

namespace Chicken.Score.Adapters
{
    public interface ILeaderboardsRetriever : IScoresRetriever, ICancelable
    {
        bool HaveNewScoresThisFrame { get; }
        bool IsBusy { get; }
        void Update(GameTime time);
        void FrameEnded(GameTime time);
        ScoresRetrievedEventArgs NewlyRetrievedScores { get; }
    }
}
