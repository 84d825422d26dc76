/*
 * For ten seconds, plays the sergeant loop, greys the background and moves a semi-transparent hand
 * clip over the screen. The background colour comes from an entry keyed by Id in the screen's
 * BackgroundColor, driven by an integer transition toward 80. The clip follows a butterfly curve
 * relative to the camera. In the last three seconds an alpha fade is created and advanced. In the
 * last second the colour transition is reversed and the clip drifts off each frame. EndEffect
 * removes the colour entry and the clip.
 */
using Microsoft.Xna.Framework;
using System;
using Chicken.Extensions;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Utils;
using Chicken.Motions;
using Chicken.Environment;
using Chicken.Sounds;

namespace Chicken.Effects.Military
{
    class DrillSergeantEffect : EffectWithPersistentId
    {
        private GameComponents _components = GameComponents.Instance;

        TimeSpan ThreeSeconds = TimeSpan.FromSeconds(3);
        TimeSpan OneSecond = TimeSpan.FromSeconds(1);

        /// <summary>
        /// This is the alpha the hand clip is given at start and the value the late fade begins
        /// from.
        /// </summary>
        const float StartAlpha = 0.65f;

        Transition1D _alphaTransition;
        /// <summary>
        /// Ensures the fade is created only once per run; StartEffect clears it.
        /// </summary>
        bool _once;

        Transition1DInt _colorTransition;

        Vector2 _bodyPos;
        private ButterflyCurve _bc;
        /// <summary>
        /// Subtracted from the curve point so the clip is offset by 200 units on each axis from
        /// that point.
        /// </summary>
        private Vector2 _bodyOrigin = Vector2.One * 200f;
        private Vector2 _hidingDirection;
        private ClipRenderer _clipRenderer;

        public override EEffect Name
        {
            get { return EEffect.DrillSergeant; }
        }

        public override System.TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get { return GameplaySounds.SergeantLoop; }
        }

        public override void StartEffect()
        {
            base.StartEffect();

            _once = false;
            var rnd = new Random();

            // The start angle is a random whole number of degrees from 0 to 179, and the curve
            // runs one full turn from there.
            float start = MathHelper.ToRadians(rnd.Next(180));
            float end = start + MathHelper.TwoPi;
            _bc = new ButterflyCurve(start, end, TimeSpan.FromSeconds(30), new Vector2(240, 400), 100, 0);

            // Starting from the current red channel lets a new darkening continue from whatever
            // grey is showing; R, G and B all use the same value.
            InitColorTransition((int)_components.GameplayScreen.BackgroundColor.Value.R);


            // Both components lie in [0, 30), so in the last second the clip drifts toward
            // positive x and y by this amount on every Update.
            _hidingDirection = new Vector2((float)rnd.NextDouble(), (float)rnd.NextDouble()) * 30;

            var gps = _components.GameplayScreen;
            _clipRenderer = gps.AnimationsRenderer.AddActiveClip("DrillSergeant", _components.GameplayScreen.Camera.Position.ToVector2(), true, SpriteSheet, "drill_sergeant_hand", false);
            _clipRenderer.UpdateColor(StartAlpha);
        }

        void InitColorTransition(int startValue = 255)
        {
            // Goes from the given value to 80 over one second, for example from 255 when the
            // background is still white.
            _colorTransition = new Transition1DInt(startValue, 80, OneSecond);
            _components.GameplayScreen.BackgroundColor.Add(Id, new Color(_colorTransition.Value, 
                                                                         _colorTransition.Value, 
                                                                         _colorTransition.Value));
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();
            // Restarts the darkening from the current background grey.
            InitColorTransition((int)_components.GameplayScreen.BackgroundColor.Value.R);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Replace updates the entry added under Id until the transition finishes.
            if (!_colorTransition.IsFinished)
            {
                _colorTransition.Update(time);
                _components.GameplayScreen.BackgroundColor.Replace(Id, new Color(_colorTransition.Value,
                                                                                 _colorTransition.Value,
                                                                                 _colorTransition.Value));
            }


            // With the 10 s duration, this branch starts about 7 s in.
            if (RemainingTime < ThreeSeconds)
            {
                if (!_once)
                {
                    _alphaTransition = new Transition1D(StartAlpha, 0, ThreeSeconds);
                    _once = true;
                }
                if (!_alphaTransition.IsFinished)
                {
                    _alphaTransition.Update(time);
                }
            }

            // Once the darkening has finished, it is reversed so the grey heads back toward its
            // starting value.
            if (RemainingTime < OneSecond)
            {
                if (_colorTransition.IsFinished)
                {
                    _colorTransition.Reverse();
                }
                // The curve is frozen here, and the last curve point is pushed along the hiding
                // direction each frame.
                _bodyPos += _hidingDirection;
            }
            else
            {
                _bc.Update(time);
                _bodyPos = _bc.Value;
            }

            if (_clipRenderer != null)
            {
                var cameraPosition = _components.Camera.Position.ToVector2();
                // The draw position is the camera position plus the curve point minus the fixed
                // origin offset.
                _clipRenderer.DrawPosition = cameraPosition + _bodyPos - _bodyOrigin;
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();
            _components.GameplayScreen.BackgroundColor.Remove(Id);

            var gps = _components.GameplayScreen;
            gps.AnimationsRenderer.RemoveClip(_clipRenderer);
        }
    }
}
