/*
 * Plays a wrapped Transition1DBase out and back once. Start reinitialises it and runs it forward.
 * When it finishes, Update reverses it. When the return leg finishes, the transition goes inactive
 * and IsFinished turns true. Reset stops it at once and puts the wrapped transition back at its
 * start value.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
    public class SpringyTransition<T>
    {
        #region Members

        private Transition1DBase<T> _transition;
        private bool _isGoingBack;
        /// <summary>
        /// Stays false until Start is called, so a new instance reports IsFinished as true and
        /// Update does nothing.
        /// </summary>
        private bool _isActive;

        #endregion

        #region Properties

        public T Value
        {
            get
            {
                return _transition.Value; 
            }
        }
        public bool IsFinished
        {
            get
            {
                return !_isActive;
            }
        }
        #endregion

        #region Ctor, Init and Cleanup

        public SpringyTransition( Transition1DBase<T>  trans )
        {
             _transition = trans;
             _isGoingBack = false;
        }
        #endregion

        public void Start()
        {
            _isActive = true;
            _isGoingBack = false;
            _transition.Reinitialize();
        }

        public void Reset()
        {
            _isActive = false;
            _isGoingBack = true;
            _transition.Reinitialize();
        }

        public void Update( GameTime time )
        {
            if ( _isActive )
            {
                _transition.Update( time );

                if ( _transition.IsFinished )
                {
                    if ( _isGoingBack )
                    {
                        _isActive = false;
                        _isGoingBack = false;
                    }
                    else
                    {
                        // Reverse swaps the start and end values and restarts the time, so the
                        // return leg takes as long as the outward one.
                        _transition.Reverse();
                        _isGoingBack = true;
                    }
                }
            }
        }
    }
}
