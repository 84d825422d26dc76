/*
 * Runs a ten-second effect that draws a semi-transparent fish, with animated eyes and a rope,
 * moving along a butterfly curve relative to the camera. While it runs it fades the background to
 * grey through an entry keyed by the effect's Id and keeps a camera-following clip on screen.
 * StartEffect and DoubleEffect reset the fish's opacity and restart the grey fade from the
 * background's current red value. Update fades the fish and the clip out over the last three
 * seconds. In the last second it reverses the grey fade and drifts the fish away in a random
 * direction. EndEffect removes the background entry and the clip; LoadContent must run first,
 * since Update and Draw use its sprites.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework.Content;
using Jalnonor.Games.Common.Utils;
using Chicken.Sounds;
using Chicken.Screens.Gameplay;
using Chicken.Player;
using Chicken.Motions;
using Chicken.Extensions;
using Chicken.Textures;

namespace Chicken.Effects.Aquarium
{
    class HypnoFishEffect : EffectWithPersistentId
    {
        /// <summary>
        /// Both offsets are measured from the body's top-left corner, because Draw subtracts
        /// _bodyOrigin before adding them.
        /// </summary>
        static readonly Vector2 _eyesOffset = new Vector2(10, 60);
        static readonly Vector2 _ropeOffset = new Vector2(7, 250);

        /// <summary>
        /// The same alpha tints all three sprites and, during the fade-out, the clip.
        /// </summary>
        private const float StartAlpha = 0.65f;

        float _alpha;
        Transition1D _alphaTransition;

        /// <summary>
        /// Keeps the fade-out transition from being recreated on every frame of the last three
        /// seconds; StartEffect and DoubleEffect clear it.
        /// </summary>
        bool _once;
        Transition1DInt _colorTransition;

        StaticSprite _body;
        AnimatedSprite _eyes;
        AnimatedSprite _rope;

        Vector2 _bodyOrigin;
        Vector2 _bodyPos;
        ButterflyCurve _bc;
        /// <summary>
        /// Each component lies in [0, 30), so the fish always drifts toward non-negative x and y,
        /// by up to 30 units per Update.
        /// </summary>
        Vector2 _hidingDirection;

        ClipRenderer _clipRenderer;
        TimeSpan ThreeSeconds = TimeSpan.FromSeconds(3);
        TimeSpan OneSecond = TimeSpan.FromSeconds(1);

        GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.HypnoFish; }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(10);
            }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.HypnoLoop;
            }
        }

        public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            String prefix = Name.ToString();

            _body = sheet.GetSprite(prefix + "Body");
            // Half the body size, so _bodyPos marks the centre of the body.
            _bodyOrigin = _body.Size / 2;

            string name = prefix + "Eyes";
            AnimationSettings eyesSettings = new AnimationSettings(4,
                                                                    1,
                                                                    4,
                                                                    12f,
                                                                    0f,
                                                                    Vector2.Zero,
                                                                    sheet.GetRectangle(name),
                                                                    0);
            Animation eyesAnimation = new Animation(sheet.GetTexture(name), eyesSettings);
            AnimationState eyesState = new AnimationState(eyesAnimation);
            _eyes = new AnimatedSprite();
            _eyes.LoadContent(eyesState);
            // A zero origin makes the drawn position the sprite's top-left corner, which matches
            // how the offsets are measured.
            _eyes.Origin = Vector2.Zero;

            name = prefix + "Rope";
            AnimationSettings ropeSettings = new AnimationSettings(4,
                                                                    3,
                                                                    12,
                                                                    12f,
                                                                    0f,
                                                                    Vector2.Zero,
                                                                    sheet.GetRectangle(name),
                                                                    0);
            Animation ropeAnimation = new Animation(sheet.GetTexture(name), ropeSettings);
            AnimationState ropeState = new AnimationState(ropeAnimation);
            _rope = new AnimatedSprite();
            _rope.LoadContent(ropeState);
            _rope.Origin = Vector2.Zero;
        }

        public override void StartEffect()
        {
            base.StartEffect();

            _alpha = StartAlpha;
            _once = false;


            Random r = new Random();

            // The start is a whole number of degrees from 0 to 179, and the end lies exactly one
            // full turn later.
            float startAngle = MathHelper.ToRadians(r.Next(180));
            float endAngle = startAngle + MathHelper.TwoPi;
            _bc = new ButterflyCurve(startAngle, endAngle,
                                      TimeSpan.FromSeconds(30),
                                      new Vector2(240, 400),
                                      50,
                                      0);

            // Only the red channel is read, and the entry added is grey, so the fade continues
            // from the current background level instead of jumping.
            InitColorTransition(_components.GameplayScreen.BackgroundColor.Value.R);

            _hidingDirection = new Vector2((float)r.NextDouble(), (float)r.NextDouble()) * 30;


            GameplayScreen screen = _components.GameplayScreen;

            // The clip starts at the camera position and is moved to follow the camera on every
            // Update.
            _clipRenderer = screen.AnimationsRenderer.AddActiveClip(Name.ToString(),
                                      screen.Camera.Position.ToVector2(),
                                      true,
                                      SpriteSheet,
                                      Name.ToString(),
                                      false);

        }

        /// <summary>
        /// The default of 255 applies only when no argument is passed; both callers pass the
        /// current background red value.
        /// </summary>
        void InitColorTransition(int startValue = 255)
        {
            _colorTransition = new Transition1DInt(startValue,
                                                    80,
                                                    OneSecond,
                                                    1);
            _components.GameplayScreen.BackgroundColor.Add(Id,
                            new Color(_colorTransition.Value,
                                       _colorTransition.Value,
                                       _colorTransition.Value));
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();

            _alpha = StartAlpha;
            _once = false;
            InitColorTransition(_components.GameplayScreen.BackgroundColor.Value.R);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _eyes.Update(time);
            _rope.Update(time);

            // Keeps the full-screen clip tied to the camera as it moves.
            _clipRenderer.DrawPosition = _components.Camera.Position.ToVector2();

            if (!_colorTransition.IsFinished)
            {
                _colorTransition.Update(time);
                // Replace overwrites this effect's own entry, so the background follows the
                // transition frame by frame.
                _components.GameplayScreen.BackgroundColor.Replace(Id,
                               new Color(_colorTransition.Value,
                                          _colorTransition.Value,
                                          _colorTransition.Value));
            }


            // With the ten-second duration, this block starts at about seven seconds elapsed and
            // brings alpha from 0.65 to 0 over the last three seconds.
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
                    _alpha = _alphaTransition.Value;

                    _clipRenderer.UpdateColor(_alpha);
                }
            }

            if (RemainingTime < OneSecond)
            {
                // Reverse is only called once the current fade has finished, so a fade still in
                // progress is not cut off.
                if (_colorTransition.IsFinished)
                {
                    _colorTransition.Reverse();
                }

                // The step is added once per Update call, not scaled by elapsed time. The curve is
                // no longer advanced at this point.
                _bodyPos += _hidingDirection;
            }
           
            else
            {
                _bc.Update(time);
                _bodyPos = _bc.Value;
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();


            // Removes the grey entry that InitColorTransition added under the same Id.
            _components.GameplayScreen.BackgroundColor.Remove(Id);


            GameplayScreen screen = _components.GameplayScreen;
            screen.AnimationsRenderer.RemoveClip(_clipRenderer);
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);

            // The camera position is added because _bodyPos is relative to the camera, not to the
            // world.
            Vector2 cameraPosition = _components.Camera.Position.ToVector2();

            Renderer.DrawGraphics(_eyes,
                                   cameraPosition + _bodyPos + _eyesOffset - _bodyOrigin,
                                   Color.White * _alpha);

            Renderer.DrawGraphics(_body,
                                   cameraPosition + _bodyPos - _bodyOrigin,
                                   Color.White * _alpha);

            Renderer.DrawGraphics(_rope,
                                   cameraPosition + _bodyPos + _ropeOffset - _bodyOrigin,
                                   Color.White * _alpha);
        }
    }
}
