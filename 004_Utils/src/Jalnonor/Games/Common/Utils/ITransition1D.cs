/*
 * Declares a value driven by time, with a direction; Forward is +1 and Backward is −1, so
 * CurveTransition multiplies the frame time by it.
 */
#region Using Statements

using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
    public enum TransitionDirection
    {
        Forward = 1,
        Backward = -1
    }

    public interface ITransition1D<T>
    {
        void Reinitialize();

        T Value { get; }

        bool IsFinished { get; }

        void ReverseInPlace();
        TransitionDirection Direction { get; }

        void Update(GameTime time);
    }
}
