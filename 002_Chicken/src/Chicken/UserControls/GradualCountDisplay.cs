using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.UserControls
{
    /// <summary>
    /// A counter that smootly counts from one number to another
    /// It is used when a score counts in increasing to the new point
    /// </summary>
    class GradualCountDisplay : ControlBase
    {

        #region "Private members"

        /// <summary>
        /// The counter that does the logic
        /// </summary>
        GradualCounter _counter;

        Color _countUpColor;
        Color _countDownColor;
        Color _staticColor;
        #endregion

        #region "Properties"

        /// <summary>
        /// The sprite font that is used to display the value
        /// </summary>
        public SpriteFont Font { get; protected set; }

        /// <summary>
        /// The display's text, caches the value of this counter. Do not modify
        /// </summary>
        public System.Text.StringBuilder StringBuilder { get; protected set; }

        /// <summary>
        /// Readonly value of the counter. To change use CountToValue. 
        /// </summary>
        public int Value
        {
            get
            {
                return _counter.Value;
            }
        }
        #endregion

        #region "Construction/destruction"

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="font">the font to write with</param>
        /// <param name="initialValue">the value of the counter at start</param>
        public GradualCountDisplay(SpriteFont font, int initialValue, Color countUpColor, Color countDownColor, Color staticColor, TimeSpan countTime)
        {
            _counter = new GradualCounter(countTime, initialValue);

            _countUpColor = countUpColor;
            _countDownColor = countDownColor;
            _staticColor = staticColor;
            Font = font;
            // The text starts at the initial value because Update only rewrites it while the
            // counter is counting.
            StringBuilder = new StringBuilder(initialValue.ToString());
        }

        #endregion

        #region "Interface functions"

        /// <summary>
        /// Counts to the new value. Old value should be equar to the curent value of this counter
        /// </summary>
        /// <param name="oldValue">the value to count up from. Also sets the state(increase or decrease)</param>
        /// <param name="newValue">the value to count up to</param>
        public void CountToValue(int oldValue, int newValue)
        {
            // oldValue only chooses the colour. Lower than newValue gives the count-up colour,
            // higher gives count-down, and equal gives count-up.
            _counter.CountToValue(oldValue, newValue);


        }
        #endregion

        #region "Overrides"

        /// <summary>
        /// Updates the counter
        /// </summary>
        /// <param name="time">the game time</param>
        public override void Update(GameTime time)
        {
            base.Update(time);
            _counter.Update(time);

            // The text is rebuilt only while counting, reusing one StringBuilder instead of
            // building a new string each frame. The final value is written on the last Update
            // before the state turns static.
            if (_counter.State != CounterState.Static)
            {
                StringBuilder.Remove(0, StringBuilder.Length);
                StringBuilder.Append(_counter.Value);
            }
        }

        /// <summary>
        /// Draws the counter
        /// </summary>
        public override void Draw(GameTime time)
        {
            base.Draw(time);

            // White is used only if State holds a value the switch does not cover.
            Color drawColor = Color.White;

            switch (_counter.State)
            {
                case CounterState.Static:
                    drawColor = _staticColor;
                    break;
                case CounterState.CountingUp:
                    drawColor = _countUpColor;
                    break;
                case CounterState.CountingDown:
                    drawColor = _countDownColor;
                    break;
            }


            Renderer.DefaultSpriteBatch.DrawString(Font, StringBuilder, Position, drawColor);

        }

        public void Reset(int score)
        {
            // The counter goes to CountingUp, so for its next Update the text is rewritten to
            // score and the count-up colour shows. It turns static on the Update after.
            _counter.Reset(score);
        }

        public override Vector2 Size
        {
            get 
            {
                // Measured from the current text, so the width changes as digits are added or
                // removed.
                return Font.MeasureString(StringBuilder);
            }
        }
        #endregion
    }
}
