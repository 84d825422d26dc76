/*
 * Animates a trailing ellipsis on a shared StringBuilder and shows it in a control that can be
 * switched on and off. SpinnerText edits the builder in place every half second, so anything
 * drawing that same builder shows the dots without being told. Spinner hands its DrawableText's
 * builder to a SpinnerText and, while Loading is set, advances that animation before updating its
 * text and optional background. When Loading is false, only the base ControlBase calls run; the
 * text and background get no input, updates or drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common;
using Chicken.Extensions;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.UserControls
{
    class SpinnerText
    {
        static readonly TimeSpan DotsCycleTime = TimeSpan.FromSeconds(0.5);
        readonly static string[] DotsCycle = { "", ".", "..", "..." };
        /// <summary>
        /// Index of the suffix currently at the end of text; it starts at 0, the empty suffix, so
        /// the builder has to begin with only the base text.
        /// </summary>
        int _dotsIndex = 0;

        TimeSpan _timeToDotsChange = DotsCycleTime;

        public StringBuilder text;

        public SpinnerText(StringBuilder text)
        {
            this.text = text;
        }

        public SpinnerText()
        {
            text = new StringBuilder();
        }

        public void Update(GameTime time)
        {
            
            // The countdown starts at 0.5 s, and the dots change on the first frame after it drops
            // below zero. That frame's elapsed time is not subtracted. Adding the cycle back
            // instead of resetting keeps any overshoot, so -0.01 s becomes 0.49 s.
            if (_timeToDotsChange.Ticks < 0)
            {
                _timeToDotsChange += DotsCycleTime;

                var suffixToRemove = DotsCycle[_dotsIndex];
                // Example with base "Loading" at index 2: "Loading.." loses its last two
                // characters, the index moves to 3 and "..." is appended. From index 3 the next
                // step removes "..." and appends the empty suffix, giving "Loading" again.
                text.Remove(text.Length - suffixToRemove.Length, suffixToRemove.Length);

                _dotsIndex = (_dotsIndex + 1) % DotsCycle.Length;
                text.Append(DotsCycle[_dotsIndex]);
            }
            else
            {
                _timeToDotsChange -= time.ElapsedGameTime;
            }
        }
    }

    class Spinner : ControlBase
    {
        DrawableText _text;
        IControl _bg;
        Vector2 _bgOrigin;
        SpinnerText spinnerText;

        string Text
        {
            get { return _text.Text.ToString(); }
            set { _text.Text = new StringBuilder(value); }
        }

        public bool Loading { get; set; }

        public Spinner(String text, IControl bg = null, Vector2 bgOrigin = new Vector2())
            : this(new DrawableText(GameComponents.Instance.Fonts[EFont.SFCartoonist18], text), bg, bgOrigin)
        {
        }

        public Spinner(DrawableText text, IControl bg = null, Vector2 bgOrigin = new Vector2())
        {
            _text = text;
            // The SpinnerText gets the very builder _text holds, so its in-place edits show up in
            // _text directly.
            spinnerText = new SpinnerText(_text.Text);
            _bg = bg;
            _bgOrigin = bgOrigin;
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (!Loading) return;

            _text.HandleInput(input);
            if (_bg != null)
            {
                _bg.HandleInput(input);
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (!Loading) return;

            spinnerText.Update(time);
            _text.Update(time);
            if (_bg != null)
            {
                _bg.Update(time);
            }

        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            if (!Loading) return;

            // Background is drawn first so the text lies over it.
            if (_bg != null)
            {
                _bg.Draw(time);
            }
            _text.Draw(time);
        }

        public override Vector2 Position 
        { 
            get { return base.Position; }
            set 
            { 
                base.Position = value;
                _text.Position = value;
                if (_bg != null)
                {
                    // The background is kept _bgOrigin behind the text position, so _bgOrigin is
                    // where the text sits inside the background.
                    _bg.Position = value - _bgOrigin;
                }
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
                _text.Alpha = value;
                if (_bg != null)
                {
                    _bg.Alpha = value;
                }
            }
        }
    }
}
