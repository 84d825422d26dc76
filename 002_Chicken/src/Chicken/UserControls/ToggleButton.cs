/*
 * Implements a touch button that animates between idle and pressed, with separate up and down
 * durations. Each Update polls the TouchSensor and advances a four-state machine (Idle,
 * TransitioningToPressed, Pressed, TransitioningToIdle). It turns the remaining transition time
 * into a 0–1 position and passes the state and that position to the optional foreground and
 * background graphics. A tap during a transition reverses it from the point already reached rather
 * than restarting it. Position changes are copied to both graphics and the sensor, and HandleInput
 * and Draw are forwarded to them too.
 */
using System;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Utils;

namespace Chicken.UserControls
{
    class ToggleButton : ControlBase
    {
        /// <summary>
        /// Backing field for State; UpdateState switches on it directly, while transitions assign
        /// through the State setter so that StateChanged fires.
        /// </summary>
        private FancyButtons.ButtonState _state;
        /// <summary>
        /// Either graphic may be null and every use of them is guarded, whereas _sensor is used
        /// without a check and must be supplied.
        /// </summary>
        private FancyButtons.ButtonGraphics _fg, _bg;
        private TouchSensor _sensor;

        /// <summary>
        /// Countdowns for the transition in progress; only the one matching the current
        /// transitioning state is meaningful.
        /// </summary>
        private TimeSpan _remainingUpTime;
        private TimeSpan _remainingDownTime;
        private TimeSpan _upTime;
        private TimeSpan _downTime;
        /// <summary>
        /// Up duration divided by down duration, used by the reverse methods to map progress from
        /// one transition onto the other. Example: up 0.2 s and down 0.4 s give 0.5.
        /// </summary>
        private float _upToDownTimeRatio;

        public FancyButtons.ButtonState State
        {
            get { return _state; }
            // Every assignment raises StateChanged with the old and new values, without checking
            // whether they differ.
            protected set
            {
                FancyButtons.ButtonState oldState = _state;
                _state = value;
                OnStateChanged(oldState, value);
            }
        }

        public event Action<ToggleButton, FancyButtons.ButtonState, FancyButtons.ButtonState> StateChanged;
        /// <summary>
        /// Raised from Update on each frame that has a tap, after the state has advanced, carrying
        /// the new Pressed value.
        /// </summary>
        public event Action<ToggleButton, bool> ToggledByUser;

        public bool Pressed
        {
            // A button on its way to pressed already counts as pressed, so this value flips at the
            // start of a transition, not at its end.
            get { return State == FancyButtons.ButtonState.TransitioningToPressed || State == FancyButtons.ButtonState.Pressed; }
            set
            {
                // Setting the current value does nothing; otherwise the button follows the same
                // transitions a tap would, reversing a running transition from its current point.
                if (Pressed == value)
                    return;

                if (value)
                {
                    if (State == FancyButtons.ButtonState.Idle)
                        StartTransitionToPressed();
                    else // TransitioningToIdle
                        ReverseTransitionToIdle();
                }
                else
                {
                    // Here the state is Pressed or TransitioningToPressed, and the latter is
                    // turned back toward idle.
                    if (State == FancyButtons.ButtonState.Pressed)
                        StartTransitionToIdle();
                    else
                        ReverseTransitionToPressed();
                }
            }
        }

        public ToggleButton(FancyButtons.ButtonGraphics fg, FancyButtons.ButtonGraphics bg, TouchSensor sensor, TimeSpan upTime, TimeSpan downTime)
        {
            _fg = fg;
            _bg = bg;
            _sensor = sensor;
            _upTime = upTime;
            _downTime = downTime;
            _upToDownTimeRatio = (float)(_upTime.TotalSeconds / _downTime.TotalSeconds);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            _sensor.Update(time);

            // Any tap seen this frame counts as one toggle, however many taps the sensor reports.
            bool touching = _sensor.Taps.Count > 0;
            UpdateState(touching, time);

            // Stays 0 in the steady Idle and Pressed states.
            float tranPos = 0;
            if (State == FancyButtons.ButtonState.TransitioningToIdle)
            {
                // Example: a 0.4 s down transition with 0.1 s remaining gives (0.4 − 0.1) / 0.4 =
                // 0.75.
                tranPos = TransitionPosition(_remainingDownTime, _downTime);
            }
            else if (State == FancyButtons.ButtonState.TransitioningToPressed)
            {
                tranPos = TransitionPosition(_remainingUpTime, _upTime);
            }
            if (_fg != null)
            {
                _fg.Update(time, _state, tranPos);
            }

            if (_bg != null)
            {
                _bg.Update(time, _state, tranPos);
            }

            if (touching && ToggledByUser != null)
            {
                ToggledByUser(this, Pressed);
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            _sensor.HandleInput(input);
            if (_fg != null)
            {
                _fg.HandleInput(input);
            }

            if (_bg != null)
            {
                _bg.HandleInput(input);
            }
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            // The background is drawn first so the foreground appears over it, and the sensor is
            // drawn last.
            if (_bg != null)
            {
                _bg.Draw(time);
            }

            if (_fg != null)
            {
                _fg.Draw(time);
            }
            _sensor.Draw(time);
        }

        private float TransitionPosition(TimeSpan currentTime, TimeSpan transitionTime)
        {
            // Fraction of the transition already done: 0 at its start and 1 when no time remains.
            return (float)((transitionTime.TotalSeconds - currentTime.TotalSeconds) / transitionTime.TotalSeconds);
        }

        private void UpdateState(bool touching, GameTime time)
        {
            switch (_state)
            {
                case FancyButtons.ButtonState.Idle:
                    if (touching) StartTransitionToPressed();
                    break;

                case FancyButtons.ButtonState.TransitioningToPressed:
                    // Elapsed time is taken off before the tap check, so a reversal on this frame
                    // includes this frame's progress; the idle branch below counts time only when
                    // it is not reversing. A state switches only once its countdown drops below
                    // zero, so a countdown that lands exactly on zero waits one more frame.
                    _remainingUpTime -= time.ElapsedGameTime;
                    if (touching) ReverseTransitionToPressed();
                    else if (_remainingUpTime.Ticks < 0) State = FancyButtons.ButtonState.Pressed;
                    break;

                case FancyButtons.ButtonState.Pressed:
                    if (touching) StartTransitionToIdle();
                    break;

                case FancyButtons.ButtonState.TransitioningToIdle:
                    if (touching) ReverseTransitionToIdle();
                    else
                    {
                        _remainingDownTime -= time.ElapsedGameTime;
                        if (_remainingDownTime.Ticks < 0)
                            State = FancyButtons.ButtonState.Idle;
                    }
                    break;
            }
        }

        private void StartTransitionToPressed()
        {
            State = FancyButtons.ButtonState.TransitioningToPressed;
            // A fresh press always starts from the idle end, with the full up duration.
            _remainingUpTime = _upTime;
        }

        private void ReverseTransitionToPressed()
        {
            State = FancyButtons.ButtonState.TransitioningToIdle;
            // Progress made toward pressed becomes the same fraction of the down duration.
            // Example: up 0.2 s, down 0.4 s and 0.05 s done give 0.05 / 0.5 = 0.1 s left, which is
            // 25% of the way back and matches the 25% already travelled.
            var progressionTime = (float)(_upTime - _remainingUpTime).TotalSeconds;
            _remainingDownTime = TimeSpan.FromSeconds(progressionTime / _upToDownTimeRatio);
        }

        private void StartTransitionToIdle()
        {
            State = FancyButtons.ButtonState.TransitioningToIdle;
            _remainingDownTime = _downTime;
        }

        private void ReverseTransitionToIdle()
        {
            State = FancyButtons.ButtonState.TransitioningToPressed;
            // Mirror of ReverseTransitionToPressed: time spent heading to idle, scaled by the
            // ratio, becomes the time still needed to return to pressed. Example: 0.1 s of a 0.4 s
            // down transition gives 0.1 × 0.5 = 0.05 s of the 0.2 s up transition.
            var progressionTime = (float)(_downTime - _remainingDownTime).TotalSeconds;
            _remainingUpTime = TimeSpan.FromSeconds(progressionTime * _upToDownTimeRatio);
        }

        private void OnStateChanged(FancyButtons.ButtonState oldState, FancyButtons.ButtonState newState)
        {
            if (StateChanged != null)
                StateChanged(this, oldState, newState);
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // The graphics and the sensor share the control's position, so the touch area
                // stays on top of the visuals.
                base.Position = value;
                if (_fg != null)
                {
                    _fg.Position = value;
                }

                if (_bg != null)
                {
                    _bg.Position = value;
                }
                _sensor.Position = value;
            }
        }

        public override Vector2 Size
        {
            get
            {
                // The background size is used when present, then the foreground size; with
                // neither, the control reports zero size.
                if (_bg != null)
                {
                    return _bg.Size;
                }
                else if (_fg != null)
                {
                    return _fg.Size;
                }
                else
                {
                    return Vector2.Zero;
                }
            }
        }
    }
}
