/*
 * Makes a group of 2D render elements flicker for a timed period, then returns them to full
 * opacity. Callers set the countdown with Init or ExpandTarget and call Update every frame; while
 * time remains, alpha follows a sine of total game time, and once it runs out the instance marks
 * itself finished and holds the sprites at alpha 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Screens
{
    class FlickeringSprites
    {
        List<RenderElement2D> _sprites;
        TimeSpan _targetTime;
        bool _isFinished = false;
        float _currentAlpha;
        /// <summary>
        /// Used as an angular rate in radians for Math.Sin, so 50 gives about 8 full fade cycles
        /// per second.
        /// </summary>
        const float FlickerRate = 50;     // flickering per second

        public bool IsFinished { get { return _isFinished; } set { _isFinished = value; } }

        public ELaboratoryName LabName { get; private set; }

        public FlickeringSprites(ELaboratoryName name, params RenderElement2D[] sprites)
            : this(name, sprites.ToList())
        {

        }

        public FlickeringSprites(ELaboratoryName name, List<RenderElement2D> sprites)
        {
            _sprites = sprites;
            LabName = name;
        }


        public void Init(Int32 seconds = 1)
        {
            _currentAlpha = 1.0f;
            _targetTime = TimeSpan.FromSeconds(seconds);
            _isFinished = false;
        }


        /// <summary>
        /// Replaces the remaining time rather than adding to it, and resumes flickering without
        /// resetting alpha.
        /// </summary>
        public void ExpandTarget(Single seconds = 0.25f)
        {
            _targetTime = TimeSpan.FromSeconds(seconds);
            _isFinished = false;
        }

        public void Update(GameTime gameTime)
        {
            if (!_isFinished)
            {
                // The frame where time reaches zero only sets the finished flag; alpha 1 is
                // applied on the next Update.
                if (_targetTime.TotalSeconds > 0)
                {
                    _targetTime -= gameTime.ElapsedGameTime;
                    RevertAlpha((Single)(gameTime.TotalGameTime.TotalSeconds));
                }
                else
                    _isFinished = true;
            }
            else
            {
                SetAlpha(1.0f);
            }
        }

        private void RevertAlpha(Single totalSeconds)
        {
            // Shifts and halves the sine so alpha stays within 0 to 1; a sine of 0 gives 0.5.
            _currentAlpha = (1 + (Single)Math.Sin(totalSeconds * FlickerRate)) * 0.5f;
            SetAlpha(_currentAlpha);
        }

        public void SetAlpha(Single alpha)
        {
            foreach(RenderElement2D renderEl in _sprites)
            {
                renderEl.Alpha = alpha;
            }
        }
    }
}
