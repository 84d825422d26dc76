/*
 * Shows a floating, hypnotized chicken over the gameplay for ten seconds while graying out the
 * background. StartEffect and DoubleEffect set up the state that Update then advances each frame.
 * That state is a butterfly-curve motion for the body, a background gray transition stored in the
 * screen's BackgroundColor under this effect's Id, and a looping clip kept at the camera position.
 * In the last three seconds the sprites and the clip fade out, and in the last second the body
 * drifts away. EndEffect removes the background entry and the clip.
 */
using System;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Chicken.Sounds;
using Chicken.Textures;
using Chicken.Extensions;
using System.Collections.Generic;
using Chicken.Motions;
using Chicken.Screens.Gameplay;

namespace Chicken.Effects.Cemetery
{
    class HypnoChickenEffect : EffectWithPersistentId
    {
        /// <summary>
        /// Opacity set again by StartEffect and DoubleEffect; the final fade runs from this value
        /// down to 0.
        /// </summary>
        const float StartAlpha = 0.65f;
        float _alpha;

        Transition1D _alphaTransition;

        /// <summary>
        /// Guards the creation of the fade-out transition so it is built once per start or
        /// doubling, not on every frame of the final three seconds.
        /// </summary>
        bool _once;
        private Transition1DInt _colorTransition;

        private TimeSpan ThreeSeconds = TimeSpan.FromSeconds(3);
        private TimeSpan OneSecond = TimeSpan.FromSeconds(1);

        private StaticSprite _body;
        private AnimatedSprite _eyes;

        private Vector2 _bodyOrigin;
        private Vector2 _bodyPos;
        /// <summary>
        /// The eyes are drawn at this offset from the body's top-left corner, because both sprites
        /// are placed by subtracting the body's origin.
        /// </summary>
        private Vector2 _eyesOffset = new Vector2(48, 52);

        private ButterflyCurve _bc;

        Vector2 _hidingDirection;

        private ClipRenderer _clipRenderer;

        GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get
            {
                return EEffect.HypnoChicken;
            }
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

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            string effectName = Name.ToString();
            _body = sheet.GetSprite(effectName + "Body");
            _bodyOrigin = _body.Size / 2;

            string spriteIdleName = effectName + "Eyes";
            var eyesSettings = new AnimationSettings(6, 1, 6, 12, 0, Vector2.Zero,
                                                     sheet.GetRectangle(spriteIdleName));

            var eyesAnim = new Animation(sheet.GetTexture(spriteIdleName), eyesSettings);
            var eyesState = new AnimationState(eyesAnim);

            _eyes = new AnimatedSprite();

            _eyes.LoadContent(eyesState);
            _eyes.Origin = Vector2.Zero;
        }

        public override void StartEffect()
        {
           base.StartEffect();
            _alpha = StartAlpha;
            _once = false;
            var rand = new Random();
            // The start angle is a whole number of degrees from 0 to 179, and the end angle is one
            // full turn later. The curve is set to trace that turn over 30 seconds around (240,
            // 400).
            float radian1 = MathHelper.ToRadians(rand.Next(180));
            float radian2 = radian1 + MathHelper.TwoPi;
            _bc = new ButterflyCurve(radian1, radian2, TimeSpan.FromSeconds(30), new Vector2(240, 400), 50);
            // The gray fade starts from the background's current red channel, so a doubled or
            // overlapping effect goes on from the present shade instead of jumping back to white.
            InitColorTransition((int)_components.GameplayScreen.BackgroundColor.Value.R);
            // Both components lie in [0, 1) and are scaled by 30, so the drift is at most 30 units
            // per axis per update and is never negative. For example, (0.5, 0.2) gives (15, 6)
            // added on each frame of the last second.
            _hidingDirection = new Vector2((float)rand.NextDouble(), (float)rand.NextDouble())*30;
        
            var gameplayScreen = _components.GameplayScreen;

            _clipRenderer = gameplayScreen.AnimationsRenderer.AddActiveClip(Name.ToString(), 
                gameplayScreen.Camera.Position.ToVector2(), true, SpriteSheet, Name.ToString());
        }

        private void InitColorTransition(int startValue = 255)
        {
            _colorTransition = new Transition1DInt(startValue, 80, OneSecond, 1);
            // The same value goes into R, G and B to give a gray tint. It is registered under Id
            // so that Update can replace it and EndEffect can remove it.
            _components.GameplayScreen.BackgroundColor.Add(Id, new Color(_colorTransition.Value, _colorTransition.Value, _colorTransition.Value));
        
        }
        public override void DoubleEffect()
        {
            base.DoubleEffect();
            _alpha = StartAlpha;
            _once = false;
            InitColorTransition((int)_components.GameplayScreen.BackgroundColor.Value.R);

            // Puts the clip back to full opacity in case the final fade had already started before
            // the doubling.
            _clipRenderer.UpdateColor(1f);
            
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _eyes.Update(time);
            _clipRenderer.DrawPosition = _components.Camera.Position.ToVector2();
            // Once finished, the transition is no longer updated, and its last gray value stays in
            // BackgroundColor.
            if (!_colorTransition.IsFinished)
            {
                _colorTransition.Update(time);
                _components.GameplayScreen.BackgroundColor.Replace(Id, new Color(_colorTransition.Value, _colorTransition.Value, _colorTransition.Value));
            }

            // Starts the fade-out in the last three seconds. With StartAlpha 0.65 and a
            // three-second transition, alpha reaches 0 as the effect ends.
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


            // In the final second the body leaves the butterfly curve and drifts by
            // _hidingDirection on each update, starting from its last curve position. The return
            // skips the curve update.
            if (RemainingTime < OneSecond)
            {
                // Reverse is only called once the transition has finished, so the background gray
                // runs back the other way during the last second.
                if (_colorTransition.IsFinished)
                {
                    _colorTransition.Reverse();
                }
                _bodyPos += _hidingDirection ;
                return;
            }
            _bc.Update(time);
            _bodyPos = _bc.Value;
        }

        public override void EndEffect()
        {
            base.EndEffect(); 
            _components.GameplayScreen.BackgroundColor.Remove(Id);
            _components.GameplayScreen.AnimationsRenderer.RemoveClip(_clipRenderer);
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            // Sprites are placed relative to the camera, so the chicken keeps its place on screen
            // while the camera moves.
            var visualPos = _components.Camera.Position.ToVector2();
            Renderer.DrawGraphics(_eyes,
                visualPos + _bodyPos + _eyesOffset - _bodyOrigin, Color.White * _alpha);
            Renderer.DrawGraphics(_body,
                visualPos + _bodyPos - _bodyOrigin, Color.White * _alpha);
        }
    }

}
