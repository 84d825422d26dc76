/*
 * Shows a background sprite most of the time and, after a random wait between the minimum and
 * maximum times, plays the next of a list of animations once before going back to the background.
 * The constructor shuffles the list once, and NextAnimation then walks it in that order, wrapping
 * around. Update counts the wait down and starts an animation when it runs out. The AnimationEnded
 * handler switches back to the background and draws a new wait. Current is the element to draw
 * after Update.
 */
using System;
using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Extensions;

namespace Chicken.UserControls
{
    public class ChancePoweredAnimation
    {

        private StaticSprite _background;
        private static Random _random;
        static ChancePoweredAnimation()
        {
            _random = new Random();
        }
        private int _selectedIndex;
        public List<AnimatedSprite> _animations;
        public TimeSpan _minTime;
        public TimeSpan _maxTime;
        public TimeSpan _timeBuffer;
        /// <summary>
        /// Either _background or the animation now playing.
        /// </summary>
        private RenderElement2D _current;
        private bool _animationRunning;
        public ChancePoweredAnimation(StaticSprite back, List<AnimatedSprite> animations, TimeSpan minT, TimeSpan maxT)
        {
            _background = back;
            _animations = animations;
            _animations.InPlaceShuffle(_random);
            _selectedIndex = 0;
            _minTime = minT;
            _maxTime = maxT;
            _current = _background;
            // The wait is a linear blend of the two times. For example, with a minimum of 2 s, a
            // maximum of 6 s and a NextDouble of 0.25, it is 2 + 0.25 * 4 = 3 s.
            _timeBuffer = TimeSpan.FromSeconds(MathHelper.Lerp((float)_minTime.TotalSeconds, (float)_maxTime.TotalSeconds, (float)_random.NextDouble()));
            _animationRunning = false;
            foreach (var ass in animations)
            {
                // Looping is turned off so each animation plays once and its AnimationEnded
                // handler can hand control back to the background.
                ass.Loopable = false;
                ass.AnimationEnded += new AnimatedSprite.AnimationEndedHandler(ass_AnimationEnded);
            }
        }
        public void RestartTimeBuffer()
        {
            // A zero buffer goes below zero on the next Update with nonzero elapsed time. That
            // starts an animation right away if none is running.
            _timeBuffer = TimeSpan.FromSeconds(0);
        }
        public void Update(GameTime gameTime)
        {
            // The wait keeps shrinking while an animation plays, but the end handler overwrites it
            // with a fresh value.
            _timeBuffer -= gameTime.ElapsedGameTime;
            // The else below pairs with the inner if. It only applies while no animation runs and
            // the wait has not expired.
            if (!_animationRunning)
                if (_timeBuffer.TotalSeconds < 0)
                {
                    _current = NextAnimation();
                    _animationRunning = true;
                }
                else if (_current != _background)
                {
                    _current = _background;
                }
            _current.Update(gameTime);
        }
        private AnimatedSprite NextAnimation()
        {
            // The index wraps around. With three animations, the call after index 2 is returned
            // resets it to 0.
            if (_selectedIndex >= _animations.Count)
                _selectedIndex = 0;
            var ret = _animations[_selectedIndex];
            // Restarting makes a reused animation play from its start.
            ret.RestartAnimation();
            _selectedIndex++;
            return ret;
        }
        void ass_AnimationEnded(AnimatedSprite source)
        {
            _current = _background;
            _animationRunning = false;
            _timeBuffer = TimeSpan.FromSeconds(MathHelper.Lerp((float)_minTime.TotalSeconds, (float)_maxTime.TotalSeconds, (float)_random.NextDouble()));
        }
        public StaticSprite Background
        {
            get { return _background; }
            set { _background = value; }
        }
        public void SetPosition(Vector2 position)
        {
            _background.Position = position;
            foreach (var ass in _animations)
            {
                ass.Position = position;
            }
            _current.Position = position;
        }
        public void SetAlpha(float alpha)
        {
            // Multiplying White by alpha scales all four channels, so the sprites fade evenly.
            _background.Color = Color.White * alpha;
            foreach (var ass in _animations)
            {
                ass.Color = Color.White * alpha;
            }
        }
        public RenderElement2D Current
        {
            get { return _current; }
            set { _current = value; }
        }
    }
}
