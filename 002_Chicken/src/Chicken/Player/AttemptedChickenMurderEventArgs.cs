using System;

namespace Chicken.Player
{
    /// <summary>
    /// Handed to every murder interceptor of the test subject when something tries to kill it.
    /// An interceptor sets ChickenMustNotDie to keep the chicken alive and StopPropagation
    /// to keep the interceptors after it from being asked.
    /// </summary>
    public class AttemptedChickenMurderEventArgs : EventArgs
    {
        public AttemptedChickenMurderEventArgs(object murderer)
        {
            Murderer = murderer;
        }

        /// <summary>
        /// The object that tries to kill the chicken (the obstacle, the experiment...), may be null.
        /// </summary>
        public object Murderer { get; private set; }

        /// <summary>
        /// False by default, so the chicken dies unless some interceptor sets this.
        /// </summary>
        public bool ChickenMustNotDie { get; set; }

        /// <summary>
        /// False by default, so every interceptor is asked in turn.
        /// </summary>
        public bool StopPropagation { get; set; }
    }
}
