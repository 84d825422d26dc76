using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common.Input;
using Chicken.Extensions;

namespace Chicken.UserControls
{
    /// <summary>
    /// Provides the funcionality of sliding a virtual position based on the Dots
    /// of flicks and drags done by the on a specific direction, but not to its limits,
    /// where it is automatically constrained.
    /// </summary>
    class SomethingSlider : ControlBase
    {
        #region Related constants
        /// <summary>
        /// With a 1/30 s frame, a speed of 600 drops by about 6.7 per frame.
        /// </summary>
        const float VelocityLoss = 200f; // units/s^2, subtracted from the velocity vector until it reaches 0.

        const float VELOCITY_EPSILON = 30; // "zero"

        const float DRAG_AMPLIFY = 1f; // The drag delta is amplified by this factor
        const float FLICK_AMPLIFY = 0.8f; // The flick velocity is amplified by this factor when sliding

        public const float SpringMaxDrag = 200; // Maximum drag from limit
        public const float SpringReturnRate = 0.1f; // Rate of return => dx = (x - max) * rate, x - posAtFrameStart
        public const float SpringReturnMin = 2f; // Minimum rate of return
        const float SpringDrag = 0.5f; // Slow down rate of drag when over max / under min
        #endregion

        #region Fields
        /// <summary>
        /// Camera inverts drag and flick direction, so content appears to follow the finger.
        /// </summary>
        private TargetType _targetType; // How to react to input

        // Base position is constrained to to [_min:_max] interval on direction Unit(_direction)
        private TouchSensor _touchSensor; // Sensor
        /// <summary>
        /// Triggered when <c>TargetPosition</c> changes 
        /// </summary>
        public event EventHandler<TargetPositionChangedArgs<Vector2>> TargetPositionChanged;
        private Vector2 _basePosition; // Base position, BasePosition
        private Vector2 _offset; // Offset from base position, Offset
        private Vector2 _velocity = Vector2.Zero;
        private float _velocityLoss = VelocityLoss; // Current deceleration, units/s^2
        private Orientation _orientation; // Orientation, read-only, used internally
        private float _min; // Minimum value, Min
        private float _max; // Maximum value, Max
        private Vector2 _direction;
        private bool _userDragging; // Whether the user is dragging

        #endregion

        #region Constructors

        public SomethingSlider(Vector2 targetPosition, Orientation orientation,
            TouchSensor sensor, TargetType targetType = TargetType.Camera)
        {
            // Without a sensor, it listens over a 480x800 area for flicks and drags only.
            _touchSensor = sensor ?? new TouchSensor(new Vector2(480, 800), ChickenGestureType.Flick, ChickenGestureType.Drag);
            _targetType = targetType;
            _basePosition = targetPosition;
            _orientation = orientation;
            // A unit axis. Dot products with it pick out the component on the sliding axis.
            _direction = (orientation == Orientation.Horizontal) ? Vector2.UnitX : Vector2.UnitY;
        }

        public SomethingSlider(Vector2 targetPosition, Orientation orientation, TargetType targetType = TargetType.Camera)
            : this(targetPosition, orientation, (TouchSensor)null, targetType)
        {
        }
        #endregion

        #region Getters/Setters

        private void OnTargetPositionChanged(Vector2 oldPos)
        {
            EventHandler<TargetPositionChangedArgs<Vector2>> temp = TargetPositionChanged;
            if (temp != null)
            {
                temp(this, new TargetPositionChangedArgs<Vector2>() { OldPosition = oldPos, NewPosition = TargetPosition });
            }
        }

        /// <summary>
        /// Sets the targetposition, and calculates a velocity to get there in the <paramref name="travelTime"/>
        /// </summary>
        /// <param name="targetPosition"></param>
        /// <param name="travelTime"></param>
        public void TravelTo(Vector2 targetPosition, TimeSpan travelTime)
        {
            // Distance = (V0 + Vf) / 2 * T
            //      Vf == 0
            // Distance = +.5 * V0 * T
            // V0 = 2 * DistanceToTarget / T
            _velocity = 2 * (targetPosition - TargetPosition) / (float)travelTime.TotalSeconds;
            // Constant deceleration that brings the speed to zero exactly at travelTime. For 300
            // units in 1 s this gives a start speed of 600 and a loss of 600 units/s^2. The
            // VELOCITY_EPSILON cut-off stops it slightly short.
            _velocityLoss = _velocity.Length() / (float)travelTime.TotalSeconds;
            // Cleared so Update applies the velocity. Update skips motion while dragging.
            _userDragging = false; // Dragging software must set _userDragging to true if actually user dragging
        }

        /// <summary>
        /// The current position of the message, considering its offset and base position
        /// </summary>
        public Vector2 TargetPosition { get { return _basePosition + _offset; } }
        /// <summary>
        /// Base position - should never go above max and below min.
        /// </summary>
        public Vector2 BasePosition
        {
            get
            {
                return _basePosition;
            }
            set
            {
                // Only real changes raise TargetPositionChanged.
                if (_basePosition == value)
                {
                    return;
                }
                var oldTargetPos = TargetPosition;
                _basePosition = value;
                OnTargetPositionChanged(oldTargetPos);
            }
        }
        public Vector2 Offset
        {
            get { return _offset; }
            set
            {
                if (_offset == value)
                {
                    return;
                }
                var oldTargetPos = TargetPosition;
                _offset = value;
                OnTargetPositionChanged(oldTargetPos);
            }
        }
        /// <summary>
        /// Resets the target value and velocity vector (stops any animation)
        /// </summary>
        /// <param name="v"></param>
        public void ResetTarget(Vector2 v)
        {
            // Writes the field directly, so no TargetPositionChanged is raised and _velocityLoss
            // keeps its value.
            _basePosition = v;
            _velocity = Vector2.Zero;
        }
        public float Max { get { return _max; } set { _max = value; } }
        public float Min { get { return _min; } set { _min = value; } }
        public Vector2 Velocity { get { return _velocity; } set { _velocity = value; } }
        public bool UserDragging { get { return _userDragging; } set { _userDragging = value; } }

        #endregion

        #region Update

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            _touchSensor.HandleInput(input);

            // A press kills inertia before this frame's drag and flick are applied, so a flick in
            // the same frame still takes effect.
            StopSlidingOnTouch(_touchSensor.Touches);
            HandleDrags(_touchSensor.Drags);
            HandleFlicks(_touchSensor.Flicks);


        }

        private void HandleDrags(System.Collections.Generic.List<DragGesture> drags)
        {
            if (drags.Count == 0)
            {
                return;
            }
            // Only the first drag and the first flick of a frame are used.
            var drag = drags[0];

            if (IsWrongOrientation(drag))
            {
                return;
            }
            // True while the drag lasts, which suspends inertia and spring-back in Update. The
            // ending drag clears it.
            _userDragging = !drag.IsEnded;
            var delta = Vector2.Dot(drag.Delta, _direction) * DRAG_AMPLIFY;
            if (_targetType == TargetType.Camera) delta *= -1;
            ApplyDragDelta(delta);
        }

        private void HandleFlicks(System.Collections.Generic.List<FlickGesture> flicks)
        {
            if (flicks.Count == 0)
            {
                return;
            }
            var flick = flicks[0];

            if (IsWrongOrientation(flick))
            {
                return;
            }
            var velCrop = Vector2.Dot(flick.Velocity, _direction) * FLICK_AMPLIFY;
            var vel = velCrop * _direction;
            if (_targetType == TargetType.Camera)
                vel *= -1;
            // Adds to any remaining speed. The default deceleration is restored because TravelTo
            // may have replaced it.
            _velocity += vel;
            _velocityLoss = VelocityLoss;
            _userDragging = false;
        }

        private bool IsWrongOrientation(ITwoPointGesture gesture)
        {
            // Gestures that are neither mostly horizontal nor mostly vertical are accepted for
            // either orientation.
            return ((gesture.IsMostlyHorizontal && _orientation == Orientation.Vertical) ||
                    (gesture.IsMostlyVertical && _orientation == Orientation.Horizontal));
        }

        private void StopSlidingOnTouch(System.Collections.Generic.List<TouchLocation> touches)
        {
            foreach (var tl in touches)
            {
                if (tl.State == TouchLocationState.Pressed)
                {
                    _velocity = Vector2.Zero;
                    break;
                }
            }
        }

        private void ApplyDragDelta(float delta)
        {

            float x = Vector2.Dot(BasePosition, _direction); //new component on the active axis
            var y = BasePosition - x * _direction; // untouched component on the passive axis

            // Past a limit the drag moves at half speed and the overshoot is capped at
            // SpringMaxDrag. For example, with _min 0, x 10 and delta -40, x becomes -10.
            if ((x + delta) < _min)
            {
                x = Math.Max(x + delta * SpringDrag, _min - SpringMaxDrag);
            }
            else if ((x + delta) > _max)
            {
                x = Math.Min(x + delta * SpringDrag, _max + SpringMaxDrag);
            }
            else
            {
                x = x + delta;
            }

            // Assigned through the property so the change event fires.
            BasePosition = x * _direction + y;
        }

        /// <summary>
        /// Fires a velocity delta at the position, making the message slide on the current velocity vector.
        /// </summary>
        private void ApplyVelocityDelta(Vector2 delta)
        {
            var n = _basePosition + delta;
            float x = Vector2.Dot(n, _direction);
            var y = n - x * _direction;
            // Each frame pulls back 10% of the overshoot plus 2 units, never past the limit, and
            // kills the velocity. For example, x -100 with _min 0 becomes -88. The pull is per
            // frame, so its speed follows the frame rate.
            if (x < _min)
            {
                x = Math.Min(x + (_min - x) * SpringReturnRate + SpringReturnMin, _min);
                _velocity = Vector2.Zero;
            }
            if (x > _max)
            {
                x = Math.Max(x - (x - _max) * SpringReturnRate - SpringReturnMin, _max);
                _velocity = Vector2.Zero;
            }

            BasePosition = x * _direction + y;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _touchSensor.Update(time);
            // While dragging, neither inertia nor spring-back runs, so an overshoot is held until
            // release.
            if (!_userDragging)
            {
                var td = (float)time.ElapsedGameTime.TotalSeconds;
                Vector2 delta = _velocity * td;
                ApplyVelocityDelta(delta);
                // Update velocity (substract loss / s)
                _velocity -= (new Vector2(_velocity.X, _velocity.Y).Unit() * _velocityLoss * td);
                // Small speeds snap to zero. The default deceleration is restored for the next
                // flick after a TravelTo.
                if (_velocity.Length() < VELOCITY_EPSILON)
                {
                    _velocity = Vector2.Zero;
                    _velocityLoss = VelocityLoss;
                }
            }
        }
        #endregion

        #region get/set
        public override Vector2 Size
        {
            get
            {
                return _touchSensor.Size;
            }
            set
            {
                _touchSensor.Size = value;
            }
        }

        /// <summary>
        /// Position and Size belong to the sensor only. They are independent of BasePosition and
        /// Offset.
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                return _touchSensor.Position;
            }
            set
            {
                _touchSensor.Position = value;
            }
        }
        #endregion

        #region Draw
        public override void Draw(GameTime time)
        {
            base.Draw(time);
            _touchSensor.Draw(time);
        }
        #endregion
    }

    public class TargetPositionChangedArgs<T> : EventArgs
    {
        public T OldPosition, NewPosition;
    }
}
