using System;
using System.Linq;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;


namespace Chicken
{
    /// <summary>
    /// A class that smootly counts from one number to another. (does not work with floats)
    /// It is used when a score counts in increasing to the new point
    /// </summary>
    public class GradualCounter
    {
        Transition1DInt _transition;
        
        int _targetCount;
        bool _changeStateToStatic;

        /// <summary>
        /// The current state of the counter
        /// </summary>
        public CounterState State { get; protected set; }

        /// <summary>
        /// The value that is smoothly incremented
        /// </summary>
        public int Value { get; protected set; }

        /// <summary>
        /// Consturctor
        /// </summary>
        /// <param name="countDuration">the duration/speed of counting</param>
        /// <param name="initialValue">the value to start from</param>
        public GradualCounter(TimeSpan countDuration, int initialValue = 0)
        {
            Value = initialValue;
            State = CounterState.Static;
            _transition = new Transition1DInt(0, 0, countDuration);
        }

        /// <summary>
        /// Counts to the new value. Old value should be equar to the curent value of this counter
        /// </summary>
        /// <param name="oldScore">the value to count up from. Also sets the state(increase or decrease)</param>
        /// <param name="newScore">the value to count up to</param>
        public void CountToValue(int oldScore, int newScore)
        {
            // A change of exactly one skips the animation and jumps straight to the new value. The
            // transition is parked at that value so that a later count starts from it.
            if ( Math.Abs(newScore - oldScore) == 1)
            {
                //does not go well with transition
                //incremets only by 1, so skip animation
                _targetCount = newScore;
                Value = newScore;
                SetTransitionToValue(newScore);
            }
            else
            {

                //count normally
                _transition.SetNewParameters(_transition.Value, newScore);
                // The transition restarts from its own current value rather than from oldScore, so
                // a count that is cut short carries on from what was last shown.
                _targetCount = newScore;
                
            }

            // Cleared so that Update runs at least one more time and writes the final value before
            // the state turns static.
            _changeStateToStatic = false;

            // Equal values count as CountingUp.
            State = (oldScore > newScore) ? CounterState.CountingDown : CounterState.CountingUp;
        }


        private void SetTransitionToValue(int newScore)
        {
            _transition.StartValue = newScore;
            _transition.Value = newScore;
            _transition.EndValue = newScore;
            _transition.CurrentTime = _transition.TotalTime;
            _transition.IsFinished = true;
        }

        /// <summary>
        /// Updates the counter, making it smoothly go towards the target value
        /// </summary>
        /// <param name="time">the game time</param>
        public void Update(GameTime time)
        {
            if (State == CounterState.Static)
            {
                //do nothing
                return;
            }

            // The state turns static one Update after the transition finishes. On the finishing
            // Update the state is still non-static, so callers that refresh while counting still
            // pick up the final value.
            if (_changeStateToStatic)
            {
                State = CounterState.Static;
            }

            _transition.Update(time);
            
            //set the value for next frame from reported value
            if (_transition.IsFinished)
            {
                Value = _targetCount;
                _changeStateToStatic = true;
            }
            else
            {
                Value = _transition.Value;
            }
        }

        /// <summary>
        /// Sets the counter to the given position
        /// </summary>
        /// <param name="score">the value to place the counter at</param>
        public void Reset(int score)
        {
            Value = score;
            _targetCount = score;
            _changeStateToStatic = false;
            // CountingUp rather than Static, so the next Update writes Value and raises the static
            // flag. The state only turns static on the Update after that.
            State = CounterState.CountingUp;
            SetTransitionToValue(score);
        }
    }
}
