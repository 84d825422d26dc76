/*
 * Draws a countdown indicator: a background, seven step sprites that fade in one after another as
 * the remaining time falls, and a bomb that pulses faster as time runs out. LoadContent fetches
 * the sprites, and UpdateValue turns the remaining time into a step alpha and a pulse rate.
 * Initialize hides the steps again, and DrawProgress lays everything out from the origin each
 * frame.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.HUD;

namespace Chicken.Experiments.ProgressDrawers
{
    class BarProgressDrawer : ProgressDrawer
    {
        #region Constants

        private const string BackgroundPath = "indicator_background";
        private const string BombPath = "indicator_bomb";
        private const string StepBasePath = "indicator_step";

        private const int NrOfSteps = 7;

        private const float BombMinScale = 0.95f;
        private const float BombMaxScale = 1.05f;

        private const float MinScaleRate = 2;
        private const float MaxScaleRate = 10;

        private const float StepYOffset = 44;
        #endregion

        private Vector2 BackgroundOffset = new Vector2(62, -5);
        private Vector2 BombOffset = new Vector2(190, 16);

        /// <summary>
        /// Holds one horizontal offset per step, so its length must match NrOfSteps.
        /// </summary>
        private float[] StepXOffsets = new float[] {24, 46, 68, 91, 114 , 136, 158 };

        private float _maxSize;
        private float _remainingTime;

        private StaticSprite _backround;
        private StaticSprite _bomb;
        private StaticSprite[] _steps;

        private float _bombScaleRate;

        public BarProgressDrawer(float maxSize)
        {
            ProgressBarHeight = 50;
            _maxSize = maxSize;
            _steps = new StaticSprite[NrOfSteps];
        }

        public void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            _backround = sheet.GetSprite(BackgroundPath);

            _bomb = sheet.GetSprite(BombPath);
            // Centering the origin makes the pulse scale the bomb around its middle.
            _bomb.Origin = _bomb.UnscaledSize / 2;

            for (int i = 1; i <= NrOfSteps; ++i)
            {
                StaticSprite sprite = sheet.GetSprite(StepBasePath + i);
                // A bottom-left origin places each step's base at StepYOffset.
                sprite.Origin = new Vector2(0, sprite.Size.Y);
                sprite.Alpha = 0;
                _steps[i - 1] = sprite;
            }
        }

        public void UpdateValue(float remainingTime)
        {
            // A time of zero or less leaves the display unchanged.
            if (remainingTime <= 0)
            {
                return;
            }

            // A time at or above the maximum is treated as a restart, so all steps are hidden.
            if (remainingTime >= _maxSize)
            {
                Initialize();
                return;
            }

            _remainingTime = remainingTime;

            //compute which step to use
            float total = 1 - remainingTime / _maxSize;
            // For example, with max 14 and remaining 5, total is 9/14 and 7 × 9/14 is 4.5, so the
            // step index is 4. For any time strictly between 0 and max the product stays below 7.
            int stepIndex = Math.Min(NrOfSteps, (int)(NrOfSteps * total));

            float stepTime = _maxSize / NrOfSteps;
            // Continuing the example, each step covers 2 seconds and 5 mod 2 is 1, so the alpha is
            // 0.5. Within a step the alpha climbs from near 0 to 1 as time falls, and earlier
            // steps keep their last alpha.
            float stepAlpha = 1 - (_remainingTime % stepTime / stepTime);

            _steps[stepIndex].Alpha = stepAlpha;
            // The pulse rate runs from 2 at full time to 10 as time nears zero.
            _bombScaleRate = MathHelper.Lerp(MinScaleRate, MaxScaleRate, 1 - _remainingTime / _maxSize);
        }

        public void Initialize()
        {
            foreach (StaticSprite step in _steps)
            {
                step.Alpha = 0;
            }

            // _bombScaleRate is left unchanged, so the bomb keeps its last pulse speed.
            _remainingTime = _maxSize;
        }

        public override void DrawProgress(GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
        {
            base.DrawProgress(gameTime, origin, indicatorSize);

            _backround.Position = origin + BackgroundOffset;
            _backround.Draw(gameTime);

            for (int i = 0; i < NrOfSteps; ++i)
            {
                _steps[i].Position = origin + BackgroundOffset + new Vector2(StepXOffsets[i], StepYOffset);
                _steps[i].Draw(gameTime);
            }

            _bomb.Position = origin + BackgroundOffset + BombOffset;
            // The amplitude is BombMaxScale minus BombMinScale, which is 0.1, so the scale swings
            // between 0.9 and 1.1. Before any UpdateValue call the rate is 0 and the scale stays
            // at 1.
            float sliderMouvement = (float)(1 + (BombMaxScale - BombMinScale) * Math.Sin(gameTime.TotalGameTime.TotalSeconds * _bombScaleRate));
            _bomb.Scale = new Vector2(sliderMouvement);
            _bomb.Draw(gameTime);
        }
    }
}
