/*
 * A button that draws one of two ChancePoweredAnimations, choosing the touched one while its
 * TouchSensor is being touched and the idle one otherwise. Update advances the sensor and both
 * animations every frame. It raises Touched and Released when the sensor's touch state changes
 * between frames. HandleInput raises Click, followed by Released, whenever the sensor reports
 * taps. The Position and Alpha setters forward to both animations, and Position also moves the
 * sensor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Input;

namespace Chicken.UserControls
{
    public class RandomlyAnimatedButton : ControlBase
    {
        public delegate void ClickHandler(RandomlyAnimatedButton source);
        public event ClickHandler Click;
        public delegate void TouchHandler(RandomlyAnimatedButton source);
        public event TouchHandler Touched;
        public event TouchHandler Released;
        private TouchSensor _sensor;
        public TouchSensor Sensor { get { return _sensor; } set { _sensor = value; } }
        protected Vector2 _size;
        public bool Touching { get { return _sensor.Touching; } }
        private ChancePoweredAnimation _idleAnimation;
        private ChancePoweredAnimation _touchedAnimation;

        protected Vector2 _position;
        public RandomlyAnimatedButton(ChancePoweredAnimation idle, ChancePoweredAnimation touched, TouchSensor sensor = null)
        {
            _idleAnimation = idle;
            _touchedAnimation = touched;
            // At construction, Current is still the idle animation's background, so the button
            // takes the background's size.
            _size = _idleAnimation.Current.Size;

            // A default sensor is built to cover the button and reacts only to taps.
            _sensor = sensor ?? new TouchSensor(_size, ChickenGestureType.Tap);
        }

        protected virtual void OnClick()
        {
            // Copying the delegate to a local first keeps a handler that unsubscribes in between
            // from making the invocation null.
            ClickHandler tempEvent = Click;
            if (tempEvent != null)
            {
                tempEvent(this);
            }
        }

        public override void HandleInput(InputState inp)
        {
            _sensor.HandleInput(inp);
            if (_sensor.Taps.Count > 0)
            {
                OnClick();

                TouchHandler tempEvent = Released;
                if (tempEvent != null)
                {
                    tempEvent(this);
                }
            }
        }

        public override void Draw(GameTime time)
        {
            if (Touching)
            {
                // Zeroing the wait on every draw while touched makes the touched animation start
                // at its next Update instead of after its random delay.
                _touchedAnimation.RestartTimeBuffer();
                Renderer.DrawGraphics(_touchedAnimation.Current);
            }
            else
                Renderer.DrawGraphics(_idleAnimation.Current);
            _sensor.Draw(time);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _sensor.Update(time);
            // Touched fires only on the frame the touch begins, found by comparing this frame with
            // the last.
            if (_sensor.Touching && !_sensor.TouchingLastFrame && Touched != null)
            {
                Touched(this);
            }

            if (!_sensor.Touching && _sensor.TouchingLastFrame && Released != null)
            {
                Released(this);
            }
            // Both animations advance even while hidden, so the idle animation's timer keeps
            // running during a touch.
            _idleAnimation.Update(time);
            _touchedAnimation.Update(time);
        }

        public override Vector2 Size
        {
            get { return _size; }
        }

        public override Vector2 Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                _idleAnimation.SetPosition(value);
                _touchedAnimation.SetPosition(value);

                // The sensor is placed at the top-left corner by subtracting the background's
                // origin. For example, a position of (100, 200) with origin (32, 32) puts it at
                // (68, 168).
                _sensor.Position = _position - _idleAnimation.Background.Origin;
            }
        }
        public override float Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                base.Alpha = value;
                _idleAnimation.SetAlpha(value);
                _touchedAnimation.SetAlpha(value);
            }
        }

    }
}
