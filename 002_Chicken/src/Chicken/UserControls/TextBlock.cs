/*
 * Lays out a string as word-wrapped lines for a SpriteFont and draws it, optionally shrinking it
 * until it fits a line count, width and height. SetNewTextAndWidth wraps at the stored width and
 * keeps one joined string with its measured size. ScaleToFit instead steps an internal scale down
 * until the wrapped lines fit, then either joins them or keeps them separate for Draw to place one
 * LineSpacing apart. The constructor picks between the two paths by whether maxLines is given, and
 * Size reports the measured size multiplied by the fit scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Chicken.Extensions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.UserControls;

namespace Chicken.UserControls
{
    public class TextBlock : ControlBase
    {
        private StringBuilder _text;
        private Vector2 _position;
        private SpriteFont _font;
        private Color _color;
        private Vector2 _size;
        private float _width;

        /// <summary>
        /// When true, Draw uses _individualLines instead of _text.
        /// </summary>
        private bool _preserveUnscaledSpacing;
        private List<StringBuilder> _individualLines;
        private string _unsplitText;
        /// <summary>
        /// The scale found by ScaleToFit; SetNewTextAndWidth leaves it as it is.
        /// </summary>
        private float _internalScale = 1;
        private int? _maxLines;
        private float? _textMaxHeight;
        private bool _substringLength;

        public float Rotation;
        public Vector2 Origin;

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
            }
        }

        public float Width
        {
            get { return _width; }
        }

        public string Text
        {
            get { return _unsplitText; }
        }

        public TextBlock(string text, EFont font, Color color, float width = float.MaxValue, int? maxLines = null, bool preserveUnscaledSpacing = false,
            float? textMaxHeight = null, bool substringLength = false, bool defaultGetMaxLength = false)
            : this(text, GameComponents.Instance.Fonts[font], color, width, maxLines, preserveUnscaledSpacing, textMaxHeight, substringLength, defaultGetMaxLength)
        {
        }

        /// <param name="width">the width the text is wrapped (or scaled) to; none given: the text stays on one line</param>
        /// <param name="textMaxHeight">the height ScaleToFit keeps the text within, besides its width and line count</param>
        /// <param name="substringLength">true: a line wider than the width is cut to the length that fits instead of wrapped</param>
        /// <param name="defaultGetMaxLength">true: the width is the text's own length on one line, not the width given</param>
        public TextBlock(string text, SpriteFont font, Color color, float width = float.MaxValue, int? maxLines = null, bool preserveUnscaledSpacing = false,
            float? textMaxHeight = null, bool substringLength = false, bool defaultGetMaxLength = false)
	    {
            _font = font;
            _color = color;
            _textMaxHeight = textMaxHeight;
            _substringLength = substringLength;
            Scale = 1;
            Alpha = 1;

            if (defaultGetMaxLength)
            {
                // The wrap width becomes the text's own single-line width.
                width = _font.MeasureString(text).X;
            }

            if (maxLines.HasValue)
            {
                // The text and width are stored directly because ScaleToFit reads them from the
                // fields instead of taking them as parameters.
                _width = width;
                _unsplitText = text;
                _maxLines = maxLines;

                ScaleToFit(maxLines.Value, preserveUnscaledSpacing);
            }
            else
            {
                SetNewTextAndWidth(text, width);
            }
	    }

        /// <summary>
        /// The number of lines the text is scaled to fit in (setting it scales the text).
        /// </summary>
        public int? MaxLines
        {
            get { return _maxLines; }
            set
            {
                _maxLines = value;

                if (value.HasValue)
                {
                    ScaleToFit(value.Value, _preserveUnscaledSpacing);
                }
                else
                {
                    // Clearing MaxLines rewraps at the stored width without resetting the fit
                    // scale.
                    SetNewTextAndWidth(_unsplitText, _width);
                }
            }
        }

        public void SetNewTextAndWidth(string text, float width)
        {
            _width = width;
            _unsplitText = text;

            // Splitting on space, tab and newline and dropping empty pieces collapses repeated
            // whitespace and explicit line breaks; the words are rejoined with single spaces.
            string[] words = text.Split(new[] { ' ', '\t', '\n' }).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();

            _text = Lines(words);
            // This size is unscaled; Size multiplies it by the internal scale.
            _size = _font.MeasureString(_text);
        }

        public void SetNewWidth(float width)
        {
            SetNewTextAndWidth(_unsplitText, width);
        }

        public void SetNewText(string text)
        {
            SetNewTextAndWidth(text, _width);
        }

        public void ScaleToFit(TextScaling scaling)
        {
            switch (scaling)
            {
                case TextScaling.DoNotGoBelowContainerWidth:
                    // one line, shrunk until it is no wider than the container
                    ScaleToFit(1);
                    break;
            }
        }

        public void ScaleToFit(int maxLinesCount = 1, bool preserveUnscaledSpacing = false)
        {
            _preserveUnscaledSpacing = preserveUnscaledSpacing;

            // Starts just above 1 so that the first pass of the loop tries scale 1.
            _internalScale = 1.05f;

            List<StringBuilder> resultingLines = new List<StringBuilder>();

            float width;
            string[] words;

            words = _unsplitText.Split(new[] { ' ', '\t', '\n' }).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();

            do
            {
                _internalScale -= 0.05f;

                // Each pass rewraps using widths measured at the trial scale, so a smaller scale
                // fits more words per line.
                Lines(words, _internalScale, resultingLines, out width);

                // A scale is accepted when the line count is within the limit and the widest
                // scaled line fits the width. If a maximum height is set, line count times
                // LineSpacing times scale must also stay within it. Example: one 300-wide word at
                // width 200 is tried at 1, 0.95 and so on, and first fits at 0.65 (195).
                if (resultingLines.Count <= maxLinesCount && width <= _width &&
                    (!_textMaxHeight.HasValue || _font.LineSpacing * resultingLines.Count * _internalScale <= _textMaxHeight.Value))
                    break;

            } while (_internalScale > 0);

            // If nothing fits, the loop stops once the scale reaches zero. A value left just below
            // zero by repeated float subtraction is clamped here.
            if (_internalScale < 0)
            {
                _internalScale = 0;
            }

            if (preserveUnscaledSpacing)
            {
                _individualLines = resultingLines;
                _size = new Vector2(width, _font.LineSpacing * resultingLines.Count);
            }
            else
            {
                var linesRes = new StringBuilder();

                // Every line but the last gets a line break, so no trailing empty line adds to the
                // measured height.
                for (int i = 0; i < resultingLines.Count - 1; i++)
                {
                    linesRes.AppendLine(resultingLines[i].ToString());
                }

                if (resultingLines.Count > 0)
                    linesRes.Append(resultingLines[resultingLines.Count - 1]);

                _text = linesRes;

                _size = _font.MeasureString(_text);
            }
        }

        /// <summary>
        /// Wraps the words at _width using widths scaled by scale. It fills resultingLines, cleared
        /// first, and returns the widest scaled line through maxWidth.
        /// </summary>
        protected void Lines(string[] words, float scale, List<StringBuilder> resultingLines, out float maxWidth)
        {
            maxWidth = 0;
            resultingLines.Clear();

            StringBuilder curLine = new StringBuilder();

            for (int i = 0; i < words.Length; ++i)
            {
                string cur = words[i];

                // Measured without the space that is appended afterwards, so the test is slightly
                // narrower than the final line.
                var curTest = _font.MeasureString(curLine + cur).X * scale;
                if (curTest > _width)
                    if (curLine.Length > 0)
                    {
                        resultingLines.Add(curLine);
                        curLine = new StringBuilder();
                    }

                if (curLine.Length > 0)
                    curLine.Append(" ");

                curLine.Append(cur);
            }

            if (curLine.Length > 0)
                resultingLines.Add(curLine);

            foreach (var res in resultingLines)
            {
                var measuredWidth = _font.MeasureString(res).X * scale;
                maxWidth = System.Math.Max(maxWidth, measuredWidth);
            }
        }

        /// <summary>
        /// Unscaled wrap used by SetNewTextAndWidth; returns the lines joined by line breaks.
        /// </summary>
        protected StringBuilder Lines(string[] words)
        {
            List<StringBuilder> resultingLines = new List<StringBuilder>();

            StringBuilder curLine = new StringBuilder();

            for (int i = 0; i < words.Length; ++i)
            {
                string cur = words[i];

                if (_font.MeasureString(curLine + cur).X > _width && curLine.Length > 0)
                {
                    // In this mode wrapping stops at the first word that does not fit and the
                    // remaining words are dropped, leaving a single line.
                    if (_substringLength)
                    {
                        break;
                    }

                    resultingLines.Add(curLine);
                    curLine = new StringBuilder();
                }

                if (curLine.Length > 0)
                    curLine.Append(" ");

                curLine.Append(cur);
            }

            if (curLine.Length > 0)
                resultingLines.Add(curLine);

            var linesRes = new StringBuilder();

            for (int i = 0; i < resultingLines.Count - 1; i++)
            {
                linesRes.AppendLine(resultingLines[i].ToString());
            }

            if (resultingLines.Count > 0)
                linesRes.Append(resultingLines[resultingLines.Count - 1]);

            return linesRes;
        }

        public override void Draw(GameTime time)
        {
            if (_preserveUnscaledSpacing)
            {
                // Lines are spaced by the unscaled LineSpacing, while each line is drawn at Scale
                // times the fit scale.
                var diff = Vector2.UnitY * _font.LineSpacing;

                for (int i = 0; i < _individualLines.Count; i++)
                {
                    Renderer.DefaultSpriteBatch.DrawString(_font, _individualLines[i], _position + i * diff, _color * Alpha, Rotation, Origin, Scale * _internalScale, SpriteEffects.None, 0);
                }
            }
            else
            {
                Renderer.DefaultSpriteBatch.DrawString(_font, _text, _position, _color * Alpha, Rotation, Origin, Scale * _internalScale, SpriteEffects.None, 0);
            }
        }

        public override Vector2 Size
        {
            // Includes the fit scale but not Scale.
            get { return _size * _internalScale; }
        }

        public Vector2 UnscaledSize
        {
            get { return _size; }
        }

        public override Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public float Scale { get; set; }
    }
}
