/*
 * Shows a short animated text line and, below it, an optional "X" multiplier line. The caller
 * restarts both with SetNewText, then calls Update and Draw each frame. Each line updates and
 * draws only while its own transitions are still running. StopSplash marks both lines over, so
 * nothing shows until the next SetNewText.
 */
using System;
using Chicken.UserControls;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// Shows for a moment the name of what was just collected and, when it multiplies the score, by how much
    /// </summary>
    public class CollectedSplash
    {
        private const string X = "X";

        /// <summary>
        /// Both lines sit at the horizontal middle of the virtual screen; the value line is 50
        /// units below the text line.
        /// </summary>
        private readonly Vector2 _textPosition = new Vector2(GameConstants.VIRTUAL_RESOLUTION_X / 2, 200);
        private readonly Vector2 _valuePosition = new Vector2(GameConstants.VIRTUAL_RESOLUTION_X / 2, 250);

        private FosufidSpriteFont _fosuText;
        private FosufidSpriteFont _fosuValue;

        private bool _showValue;

        public CollectedSplash()
        {
            _fosuText = new FosufidSpriteFont(EFont.HashuFontLarger, "", Color.White, false,
                _textPosition, 0.7f, 1, 0, 1, TimeSpan.FromSeconds(0.75), 0.5f, GameConstants.VIRTUAL_RESOLUTION_X, 1);
            _fosuValue = new FosufidSpriteFont(EFont.HashuFontLarger, "", Color.White, false,
                _valuePosition, 0.7f, 1, 0, 1, TimeSpan.FromSeconds(0.75), 0.5f, GameConstants.VIRTUAL_RESOLUTION_X, 1);

            // A newly made splash starts with its transitions over, so it stays invisible until
            // SetNewText restarts it.
            StopSplash();
        }

        public void SetNewText(string text)
        {
            // A value of 1 counts as no multiplier, so only the text is shown.
            SetNewText(text, 1);
        }

        /// <summary>
        /// Splashes the text; a value above 1 is the score multiplier it brings and is shown under it
        /// </summary>
        public void SetNewText(string text, int value)
        {
            _fosuText.SetNewText(text, GameConstants.VIRTUAL_RESOLUTION_X);
            _fosuText.ReinitializeTransitions();

            // A value of 3 gives the line "X3". A value of 1, 0 or less empties the value line and
            // keeps it from being drawn.
            _showValue = value > 1;
            _fosuValue.SetNewText(_showValue ? X + value : "", GameConstants.VIRTUAL_RESOLUTION_X);
            _fosuValue.ReinitializeTransitions();
        }

        public void StopSplash()
        {
            _fosuText.TransitionsOver = true;
            _fosuValue.TransitionsOver = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!_fosuText.TransitionsOver)
            {
                _fosuText.Update(gameTime);
            }
            if (!_fosuValue.TransitionsOver)
            {
                _fosuValue.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (!_fosuText.TransitionsOver)
            {
                _fosuText.Draw(gameTime);
            }
            // _showValue is checked as well, because the value line keeps running its transitions
            // even when it holds empty text.
            if (_showValue && !_fosuValue.TransitionsOver)
            {
                _fosuValue.Draw(gameTime);
            }
        }
    }
}
