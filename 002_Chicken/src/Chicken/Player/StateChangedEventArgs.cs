using System;

namespace Chicken.Player
{
    /// <summary>
    /// Raised by the test subject each time it enters a state.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The old state is given only by its type. The new one comes both as the entered instance
        /// and as its type.
        /// </summary>
        public StateChangedEventArgs(EStateType oldStateType, Chicken.States.State newState, EStateType newStateType)
        {
            OldStateType = oldStateType;
            NewState = newState;
            NewStateType = newStateType;
        }

        public EStateType OldStateType { get; private set; }

        public Chicken.States.State NewState { get; private set; }

        public EStateType NewStateType { get; private set; }
    }
}
