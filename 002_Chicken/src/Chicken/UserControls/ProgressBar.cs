/*
 * Draws a bar whose step sprite is stretched along one axis to show Value as a fraction of the
 * range from Min to Max. The step sits over a background and under an optional mask and indicator.
 * The Value setter clamps the value and turns it into a scale on the step, using the background
 * and step lengths along the direction measured once in the constructor. Draw renders the
 * background, step, mask and indicator in that order, each tinted by Alpha.
 */
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;


namespace Chicken.UserControls
{
    public class ProgressBar : ControlBase
    {
        private StaticSprite _background;
        private StaticSprite _step;

        private StaticSprite _indicator;
        private Vector2 _stepOffset;

        private StaticSprite _mask;
        private Vector2 _backgroundOffset;

        /// <summary>
        /// Expected to be an axis such as (1,0) or (0,1). It selects which size component counts as
        /// the bar's length and which scale component is stretched.
        /// </summary>
        private Vector2 _direction;
        /// <summary>
        /// Components are swapped, so (1,0) becomes (0,1): this is the axis across the bar, used to
        /// centre the indicator.
        /// </summary>
        private Vector2 _directionInversed;
        private float _min;
        private float _max;
        private float _minMaxDelta;
        private float _value;
        private float _stepSizeInDir;
        private float _bgSizeInDir;
        private Vector2 _scaleDirection;

        public ProgressBar(StaticSprite step, StaticSprite bg, Vector2 backgroundOffset, Vector2 direction, float min, float max, float value)
            : this(null,
                   null,
                   step,
                   bg,
                   backgroundOffset,
                   direction,
                   min,
                   max,
                   value,
                   new Vector2())
        {
        }

        public ProgressBar(
            StaticSprite indic,
            StaticSprite mask,
            StaticSprite step,
            StaticSprite bg,
            Vector2 backgroundOffset,
            Vector2 direction,
            float min,
            float max,
            float value,
            Vector2 stepOffset = new Vector2())
        {
            _stepOffset = stepOffset;

            if (indic != null)
                _indicator = indic;

            if (mask != null)
                _mask = mask;

            _direction = direction;
            _directionInversed = new Vector2(_direction.Y, _direction.X);

            _step = step;

            _background = bg;
            _backgroundOffset = backgroundOffset;

            _scaleDirection = direction;
            // The dot product with the direction picks the length along the bar, e.g. the width
            // for (1,0). Both lengths are fixed here, so later scale changes on the step are
            // relative to its size at this moment.
            _bgSizeInDir = Vector2.Dot(_background.Size, direction);
            _stepSizeInDir = Vector2.Dot(_step.Size, direction);

            _min = min;
            _max = max;

            _minMaxDelta = max - min;

            Value = value;
        }

        public override void Draw(GameTime gameTime)
        {
            Renderer.DrawGraphics(_background, Position + _backgroundOffset, _background.Color * Alpha);
            Renderer.DrawGraphics(_step, Position + _stepOffset, _step.Color * Alpha);

            if (_mask != null)
                Renderer.DrawGraphics(_mask, Position + _backgroundOffset, _mask.Color * Alpha);

            // The indicator is offset by the step's Size along the direction and by half the bar's
            // Size across it.
            if (_indicator != null)
                Renderer.DrawGraphics(_indicator, Position + _step.Size * _direction + Size / 2 * _directionInversed, _indicator.Color * Alpha);
        }

        public StaticSprite Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public StaticSprite Indicator
        {
            get { return _indicator; }
            set { _indicator = value; }
        }

        public float MinMaxDelta
        {
            get { return _minMaxDelta; }
            set { _minMaxDelta = value; }
        }

        public float Value
        {
            get { return _value; }
            set
            {
                // Example: background 200 long, step 10 long, range 0 to 100 and value 50. The
                // fraction is 0.5, giving a target length of 100, which is 10 step lengths. With
                // direction (1,0) the scale becomes (1,1) + (1,0) * 9 = (10,1).
                _value = MathHelper.Clamp(value, _min, _max);

                float valueFromMin = _value - _min;
                float ourValue01 = valueFromMin / _minMaxDelta;
                float increaseByBgProportion = _bgSizeInDir * ourValue01;
                float inStepUnscaledUnit = increaseByBgProportion / _stepSizeInDir;

                // Only the component along the direction changes; the other component stays 1.
                _step.Scale = new Vector2(1) + _scaleDirection * (inStepUnscaledUnit - 1);
            }
        }

        public Vector2 StepScale
        {
            get { return _step.Scale; }
        }

        public Vector2 StepPosition
        {
            get { return Position; }
        }

        public float Max
        {
            get { return _max; }
            set
            {
                // Changing Max (or Min) updates the range but not the step's scale until Value is
                // set again.
                _max = value;
                _minMaxDelta = _max - _min;
            }
        }

        public float Min
        {
            get { return _min; }
            set
            {
                _min = value;
                _minMaxDelta = _max - _min;
            }
        }

        public override Vector2 Size
        {
            get { return _background.Size; }
        }
    }
}
