using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.UserControls
{
    /// <summary>
    /// This class aims to provide a wrapper so that a control which offers size and position properties
    /// to be customizable, i.e., a ProgressBar, to be resized to a maximum (eg. for a slider to work w/
    /// a finger), while keeping it centered on place, and not actively respond to touches outside of it.
    /// </summary>
    public class Slider : PanelBase
    {
        public float MinSize { get; set; }

        private Vector2 _sensorSlack; // X is used for both left and right. Y is used for both up and down
        private int _lastTouchId;
        private float _min;

        private ProgressBar _progressBar;
        public ProgressBar ProgressBar
        {
            get { return _progressBar; }
            set { _progressBar = value; }
        }
        private Vector2 _progressBarSize;

        private TouchSensor _touchSensor;
        public TouchSensor TouchSensor
        {
            get { return _touchSensor; }
            set { _touchSensor = value; }
        }

        public Slider(
            StaticSprite indicator, StaticSprite mask, StaticSprite step, StaticSprite bg,
            Vector2 bgOffset, Vector2 dir,
            float minSize,
            float min, float max, float value,
            float sensorSlackX = 0F, float sensorSlackY = 0F,
            Vector2 stepOffset = default(Vector2)
            )
        {
            _progressBar = new ProgressBar(indicator, mask, step, bg, bgOffset, dir, min, max, value, stepOffset);
            _progressBarSize = _progressBar.Size;
            // The sensor is at least MinSize on each axis, plus slack on both sides. For example,
            // a 300x20 bar with minSize 60 and slack (10, 5) gives a 320x70 sensor.
            _touchSensor = new TouchSensor(new Vector2(Math.Max(minSize, _progressBarSize.X) + 2 * sensorSlackX,
                Math.Max(minSize, _progressBarSize.Y) + 2 * sensorSlackY),
                ChickenGestureType.Flick, ChickenGestureType.Tap, ChickenGestureType.Drag);
            _sensorSlack = new Vector2(sensorSlackX, sensorSlackY);
            _min = min;
            MinSize = minSize;
            AddControl(_progressBar);
            AddControl(_touchSensor);
        }

        public Slider(
            StaticSprite step, StaticSprite bg,
            Vector2 bgOffset, Vector2 dir,
            float minSize,
            float min, float max, float value
            )
            : this(null, null, step, bg, bgOffset, dir, minSize, min, max, value, 0F, 0F) { }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Only the first matching touch is handled each frame.
            foreach (var touch in _touchSensor.Touches)
            {
                // A new press takes over tracking. Moves from any other finger are ignored.
                if (touch.State == TouchLocationState.Pressed)
                {
                    _lastTouchId = touch.Id;
                    SetValue(touch.Position);
                    break;
                }
                else if (touch.State == TouchLocationState.Moved && touch.Id == _lastTouchId)
                {
                    SetValue(touch.Position);
                    break;
                }
            }
        }

        private void SetValue(Vector2 position)
        {
            var gf = GameComponents.Instance;
            // x is measured from the left edge of the area inside the slack. Touches in the slack
            // give x below 0 or above Size.X, so val can fall outside min..max.
            var pos = (position - _touchSensor.Position - _sensorSlack);
            // A touch at the middle of a 300-wide area with min 0 and range 100 gives 50.
            var val = _min + _progressBar.MinMaxDelta * pos.X / Size.X;

            // fire event
            var temp = ValueChanged;
            if (temp != null)
            {
                temp(this, new SliderChangedEventArgs { NewValue = val, OldValue = _progressBar.Value });
            }

            _progressBar.Value = val;
        }


        public override Vector2 Size
        {
            get
            {
                // Removes the slack again. The result is the bar size grown to MinSize, for
                // example 300x60, not the bar's own size.
                return _touchSensor.Size - 2 * _sensorSlack;
            }
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value; // Calls OnPositionChanged, which forces the children to have this position
                // We need to readjust the position to center the sensor at the desired base position.
                _progressBar.Position = value;
                var progBarSize = _progressBar.Size;
                var sensorPosition = value;
                if (progBarSize.X < MinSize)
                {
                    // Shifts left by half the MinSize surplus, so the bar stays centred in the
                    // sensor. For example, a bar 40 wide with MinSize 60 moves the sensor 10 left.
                    sensorPosition.X = value.X - (MinSize - progBarSize.X) / 2;
                }
                if (progBarSize.Y < MinSize)
                {
                    sensorPosition.Y = value.Y - (MinSize - progBarSize.Y) / 2;
                }
                sensorPosition -= _sensorSlack;
                _touchSensor.Position = sensorPosition;
            }
        }

        public class SliderChangedEventArgs : EventArgs
        {
            public float OldValue;
            public float NewValue;
        }
        public event EventHandler<SliderChangedEventArgs> ValueChanged;
    }
}
