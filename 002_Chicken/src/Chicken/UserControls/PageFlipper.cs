/*
 * Moves between pages with drags and flicks, storing the position as a float in page units where
 * each whole number is a page. Touch input disables the spring stopper and moves the position
 * directly or through a flick velocity. Update then either follows the SpringyStopper while it is
 * active, or moves freely by velocity. When free motion crosses a page boundary, it hands off to
 * the stopper to settle on the nearest page and raises TransitionEnded. Every change made through
 * TransitionValue raises TransitionValueChanged, and position can run past the page range when
 * circular, wrapped back by NormalizePosition and CurrentPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Chicken.Utils;

namespace Chicken.UserControls
{
    class PageFlipper : ControlBase
    {
        /// <summary>
        /// Position in pages, for example 1.25 is a quarter of the way from page 1 to page 2.
        /// </summary>
        float _position;
        bool _isCircular;
        /// <summary>
        /// Free-motion speed in pages per second, used while the stopper is inactive.
        /// </summary>
        float _velocity;
        int _nbPages;
        int _anchorPage;
        SpringyStopper _stopper;
        /// <summary>
        /// Remembers the previous frame's touch count so the moment all fingers lift can be
        /// detected.
        /// </summary>
        int _lastCountTouches;
        Orientation _orientation;
        readonly float _pageSize;
        readonly TouchSensor _touchSensor;

        const float TransitionVelocity = 0.9f;
        /// <summary>
        /// Below this speed, in pages per second, a release is treated as a stop rather than a
        /// throw.
        /// </summary>
        const float VelocityEpsilon = 0.1f;
        /// <summary>
        /// Non-circular flippers can be dragged this fraction of a page beyond the first or last
        /// page.
        /// </summary>
        const float MaxOverdrag = 0.2f;

        /// <summary>
        /// 0 based current page.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                // Adding _nbPages before the modulo keeps slightly negative positions valid: with
                // 3 pages, -0.4 rounds as 2.6 to 3, giving page 0, and 2.6 rounds as 5.6 to 6,
                // also page 0.
                return (int)Math.Round(_position + _nbPages) % _nbPages;
            }
            set
            {
                // Writes the field directly, so no TransitionValueChanged is raised for the jump
                // itself, then lets the stopper settle on the page.
                _position = value;
                SpringToAnchorPage();
            }
        }
        public event EventHandler<TargetPositionChangedArgs<Single>> TransitionValueChanged;

        public event EventHandler<TransitionArgs> TransitionEnded;

        public float TransitionValue
        {
            get
            {
                return _position;
            }
            set
            {
                // Equal values are ignored, so listeners only hear real changes.
                if (_position == value)
                {
                    return;
                }

                if (TransitionValueChanged != null)
                {
                    // Raised before the field changes, so handlers still see the old value through
                    // TransitionValue.
                    TransitionValueChanged(this, new TargetPositionChangedArgs<float>() { OldPosition = _position, NewPosition = value });
                }

                _position = value;
            }
        }

        static TouchSensor DefaultTouchSensor()
        {
            // Covers a 480 by 800 area and reports only drag and flick gestures.
            return new TouchSensor(new Vector2(480, 800), Camera.NoCamera, ChickenGestureType.Drag, ChickenGestureType.Flick);
        }

        public PageFlipper(int nbPages, float pageSize) : this(nbPages, pageSize, DefaultTouchSensor(), Orientation.Horizontal)
        {

        }

        public PageFlipper(int nbPages, float pageSize, Orientation orientation) : 
            this(nbPages, pageSize, DefaultTouchSensor(), orientation)
        {

        }

        public PageFlipper(int nbPages, float pageSize, TouchSensor touchSensor,
            Orientation orientation = Orientation.Horizontal, bool isCircular = true)
        {
            _isCircular = isCircular;
            _orientation = orientation;
            _touchSensor = touchSensor;
            _pageSize = pageSize;
            _nbPages = nbPages;

            _stopper = new SpringyStopper(1f, 4.5f, 20f, 0f);
            
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            _touchSensor.HandleInput(input);

            // Only fingers that are down this frame count; released touches are excluded.
            var countTouches = _touchSensor.Touches.Count(t => t.State == TouchLocationState.Moved || 
                                                                t.State == TouchLocationState.Pressed);

            if (countTouches > 0)
            {
                // A finger on the screen stops any coasting and the spring, so the page follows
                // the finger.
                _velocity = 0;
                _stopper.IsActive = false;
            }

            // Fires on the frame the last finger lifts with no real velocity; a flick handled
            // below in the same frame disables the stopper again.
            if (countTouches == 0 && _lastCountTouches > 0 && Math.Abs(_velocity) < VelocityEpsilon)
            {
                _stopper.IsActive = true;
            }

            HandleDrags(_touchSensor.Drags);
            HandleFlicks(_touchSensor.Flicks);

            _lastCountTouches = countTouches;
        }

        private void HandleFlicks(List<FlickGesture> flicks)
        {
            if (flicks.Count == 0)
            {
                return;
            }

            var flick = flicks[0];

            // Flicks are inverted so that swiping left moves forward, with speed scaled by 1000,
            // for example an X velocity of 1500 gives 1.5 pages per second.
            if (flick.IsMostlyHorizontal && _orientation == Orientation.Horizontal)
            {
                StartTransition(Math.Sign(-flick.Delta.X), Math.Abs(flick.Velocity.X / 1000));
                return;
            }

            if (flick.IsMostlyVertical && _orientation == Orientation.Vertical)
            {
                StartTransition(Math.Sign(-flick.Delta.Y), Math.Abs(flick.Velocity.Y / 1000));
            }
        }

        private void HandleDrags(List<DragGesture> drags)
        {
            if (drags.Count == 0)
            {
                return;
            }

            var drag = drags[0];
            
            float delta = 0;
            bool shouldMove = false;

            // A finished drag settles on the nearest page instead of moving further.
            if (drag.IsEnded)
            {
                SpringToAnchorPage();
            }
            else if (drag.IsMostlyHorizontal && _orientation == Orientation.Horizontal)
            {
                delta = - drag.Delta.X;
                shouldMove = true;
            }
            else if (drag.IsMostlyVertical && _orientation == Orientation.Vertical)
            {
                delta = -drag.Delta.Y;
                shouldMove = true;
            }

            if (shouldMove)
            {
                _stopper.IsActive = false;
                _velocity = 0;

                // Pixels become pages, for example a drag of -120 pixels with a page size of 480
                // moves the position forward by 0.25.
                float dragInTransitionValues = delta / _pageSize;
                float newTransitionValue = TransitionValue + dragInTransitionValues;

                TransitionValue = ClampedToNonCircularLimits(newTransitionValue);
            }
        }

        private void SpringToAnchorPage()
        {
            NormalizePosition();
            // The nearest whole page becomes the target, for example 1.6 gives 2.
            _anchorPage = (int)Math.Round(_position);

            // The current velocity is passed on so the spring continues the motion instead of
            // starting from rest.
            _stopper.Velocity = _velocity;
            _stopper.TargetValue = _anchorPage;
            _stopper.Value = _position;
            _stopper.IsActive = true;
        }

        private void NormalizePosition()
        {
            // Only positions more than a page outside the range are wrapped, for example 3.4 with
            // 3 pages becomes 0.4, and -1.5 becomes 1.5; smaller overruns are left alone so the
            // spring stays continuous.
            if (_position < -1 || _position > _nbPages)
            {
                _position = (_position + _nbPages) % _nbPages;
            }
        }

        float ClampedToNonCircularLimits(float newTransitionValue)
        {
            if (!_isCircular)
            {
                // With 3 pages the range is -0.2 to 2.2.
                return MathHelper.Clamp(newTransitionValue, -MaxOverdrag, _nbPages - 1 + MaxOverdrag);
            }
            return newTransitionValue;
        }

        public void StartTransition(TransitionDirection direction)
        {
            // Uses a default speed of 2.7 pages per second.
            StartTransition((int)direction, TransitionVelocity * 3);
        }

        public void StartTransition(TransitionDirection direction, float velocity)
        {
            StartTransition((int)direction, velocity);
        }

        void StartTransition(int direction, float velocity)
        {
            // The velocity is set before the bounds check, so a refused transition still hands it
            // to the spring.
            _velocity = direction * velocity;

            // A non-circular flipper refuses to step past its first or last page and springs back
            // instead.
            if (!_isCircular && ((CurrentPage + direction < 0) || (CurrentPage + direction >= _nbPages)))
            {
                SpringToAnchorPage();
                return;
            }

            _stopper.IsActive = false;
            // A one-step nudge at 1/30 of a second, for example 0.09 pages at 2.7 pages per
            // second, moves the position off the anchor before Update takes over.
            TransitionValue += _velocity * 1f / 30f;
        }

        private void ApplyPositionIncrement(float increment)
        {
            float oldPos = _position;
            float newPos = oldPos + increment;

            TransitionValue = newPos;

            // Crossing a whole-number boundary means a page was reached, so free motion stops and
            // the spring settles there.
            if (ReachedANewPage(oldPos, newPos))
            {
                SpringToAnchorPage();
                if (TransitionEnded != null)
                {
                    // The direction is the negated sign of the movement: moving forward from 0.95
                    // to 1.03 with 3 pages reports direction -1, new page 1 and old page (1 - 1 +
                    // 3) % 3 = 0.
                    int direction = -Math.Sign(increment);
                    TransitionEnded(this, new TransitionArgs
                    {
                        NewPage = CurrentPage,
                        OldPage = (CurrentPage + direction + _nbPages) % _nbPages,
                        Direction = (TransitionDirection)direction
                    });
                }
            }
        }

        private bool ReachedANewPage(float pos, float newPos)
        {
            // Compares floors rather than raw positions, so 0.95 to 1.03 counts as a change
            // (floors 0 and 1), while 1.1 to 1.9 does not.
            return Math.Abs(Math.Floor(newPos) - Math.Floor(pos)) > 0.8;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _stopper.Update(time);

            // While the spring runs it owns the position and free motion is skipped.
            if (_stopper.IsActive)
            {
                TransitionValue = _stopper.Value;
                return;
            }
            else if (_stopper.IsSelfStopFrame)
            {
                _velocity = 0;
                // Snaps to the wrapped page index, so a position of 3 with 3 pages becomes 0.
                TransitionValue = CurrentPage;

                return;
            }

            // For example, 2.7 pages per second over a 1/60 second frame moves 0.045 pages.
            float positionIncrement = _velocity * (float)time.ElapsedGameTime.TotalSeconds;

            ApplyPositionIncrement(positionIncrement);

            // Keeps the stopper's value in step so that, when it is activated, it starts from the
            // current position.
            _stopper.Value = TransitionValue;
        }

        public override Vector2 Size
        {
            get
            {
                // Reports no size.
                return Vector2.Zero;
            }
        }

        public void StopMovement()
        {
            _velocity = 0;
            _stopper.IsActive = false;
        }

        public void Reset()
        {
            _stopper.IsActive = false;
            _velocity = 0;
            // Writes the field directly, so no TransitionValueChanged event is raised.
            _position = 0;
        }
    }
}
