/*
 * Pairs each key interval of a CurveTransition with a state. CurrentState reads the states array
 * at the current interval index, so states[i] applies from key i to key i+1.
 */
#region Using Statements

using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
    public class CurveTransitionWithStates<TState>:CurveTransition
    {
        #region members
        private TState[] _states;
        #endregion

        public CurveTransitionWithStates(float totalSeconds, bool loop, CurveKey[] keys, TState[] states):
            base(totalSeconds, loop, keys)
        {
            _states = states;
        }

        public TState CurrentState
        {
            get
            {
                return _states[CurrentIndex];
            }
        }
    }
}
