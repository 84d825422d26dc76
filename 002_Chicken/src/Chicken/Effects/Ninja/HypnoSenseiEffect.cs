/*
 * Runs a ten-second effect that darkens the gameplay background to gray, plays a cloud clip that
 * follows the camera, and moves a figure with two animated eyes along a butterfly curve.
 * StartEffect seeds the curve and starts the darkening from the current background red channel.
 * Update then advances the eyes, the color and the position on each frame, and Draw places the
 * body and eyes relative to the camera. In the last three seconds the figure and the clip fade
 * from full alpha to zero. In the last second the darkening runs back and the figure drifts in a
 * fixed random direction instead of following the curve. EndEffect removes this effect's
 * background entry, keyed by Id, and the clip.
 */
using System;
using Chicken.Motions;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.Extensions;

namespace Chicken.Effects.Ninja
{
	class HypnoSenseiEffect : EffectWithPersistentId
	{
		private GameComponents _components = GameComponents.Instance;
		/// <summary>
		/// Eye offsets are measured from the body sprite's top-left corner, because Draw adds them
		/// to the body position and then subtracts the body origin.
		/// </summary>
		private readonly Vector2 LeftEyeOffset = new Vector2(66f, 49f);
		private readonly Vector2 RightEyeOffset = new Vector2(143f, 51f);
		private const float StartAlpha = 1f;
		private TimeSpan ThreeSeconds = TimeSpan.FromSeconds(3);
		private TimeSpan OneSecond = TimeSpan.FromSeconds(1);
		private float _alpha;
		private Transition1D _alphaTransition;
		private bool _once;
		private Transition1DInt _colorTransition;
		private StaticSprite _body;
		private AnimatedSprite _leftEye;
        private AnimatedSprite _rightEye;
		private Vector2 _bodyOrigin;
		private Vector2 _bodyPos;
		private ButterflyCurve _bc;
		private Vector2 _hidingDirection;
        private ClipRenderer _clipRenderer;


		public override EEffect Name
		{
			get { return EEffect.HypnoSensei; }
		}

		public override TimeSpan Duration
		{
			get { return TimeSpan.FromSeconds(10); }
		}

		protected override Sounds.GameplaySounds? LoopingBackgroundSound
		{
			get
			{
				return GameplaySounds.MysticLoop;
			}
		}

		public override void LoadContent(ISpriteSheet sheet)
		{
			base.LoadContent(sheet);
			_body = sheet.GetSprite("hypno-master");
			// The origin is the sprite center, so _bodyPos is where the body's center sits
			// relative to the camera.
			_bodyOrigin = _body.Size / 2;

			AnimationSettings animSettings = new AnimationSettings(4, 1, 4, 12f, 0f, Vector2.Zero, sheet.GetRectangle("hypno-master-eyes"), 0);
			Animation anim = new Animation(sheet.GetTexture("hypno-master-eyes"), animSettings);
			AnimationState state = new AnimationState(anim);
			_leftEye = new AnimatedSprite();
			_leftEye.LoadContent(state);
			_leftEye.Origin = Vector2.Zero;
			// The right eye comes from Clone of the left eye, so it has the same animation setup;
			// each eye is then updated and drawn at its own offset.
			_rightEye = _leftEye.Clone() as AnimatedSprite; 
		}

		public override void StartEffect()
		{
			base.StartEffect();

			_alpha = StartAlpha;
			_once = false;
			Random r = new Random();
			float angle1 = MathHelper.ToRadians((float)r.Next(180));
			// The start angle is a random whole number of degrees from 0 to 179, and the end is
			// one full turn further; the curve is given thirty seconds for that turn.
			float angle2 = angle1 + (float)(Math.PI * 2);
			_bc = new ButterflyCurve(angle1, angle2, TimeSpan.FromSeconds(30), new Vector2(240f, 400f), 50f);
			// The red channel of the current background is used as the starting gray level, so an
			// overlapping darkening continues from the present shade instead of from white.
			InitColorTransition(_components.GameplayScreen.BackgroundColor.Value.R);
			// Both components fall in [0,1) and are scaled by 30, so the drift is always right and
			// down; for example (0.5, 0.2) moves the body by (15, 6) on every frame of the last
			// second.
			_hidingDirection = new Vector2((float)r.NextDouble(), (float)r.NextDouble()) * 30f;

            GameplayScreen screen = _components.GameplayScreen;
            _clipRenderer = screen.AnimationsRenderer.AddActiveClip("hypno-master-clouds", screen.Camera.Position.ToVector2(), true, SpriteSheet, "hypno-master");
		}

		private void InitColorTransition(int startValue = 255)
		{
			// The gray level runs from startValue to 80 over one second.
			_colorTransition = new Transition1DInt(startValue, 80, OneSecond);
			// The color is stored under this effect's Id, so Replace in Update and Remove in
			// EndEffect address only this entry.
			_components.GameplayScreen.BackgroundColor.Add(Id, new Color(_colorTransition.Value, _colorTransition.Value, _colorTransition.Value));
		}

		public override void DoubleEffect()
		{
			base.DoubleEffect();
			_alpha = StartAlpha;
			_once = false;
			InitColorTransition(_components.GameplayScreen.BackgroundColor.Value.R);
            // Passes 1, the same scale Update passes as _alpha, so a fade that has already begun
            // is undone.
            _clipRenderer.UpdateColor(1);
		}

		public override void Update(GameTime time)
		{
			base.Update(time);
			_leftEye.Update(time);
			_rightEye.Update(time);
            // The clip is re-anchored to the camera on every frame, so it stays fixed on screen.
            _clipRenderer.DrawPosition = _components.Camera.Position.ToVector2();

			if (!_colorTransition.IsFinished)
			{
				_colorTransition.Update(time);
				_components.GameplayScreen.BackgroundColor.Replace(Id, new Color(_colorTransition.Value, _colorTransition.Value, _colorTransition.Value));
			}

			if (RemainingTime < ThreeSeconds)
			{
				// _once limits the fade transition to the first frame under three seconds;
				// StartEffect and DoubleEffect clear it so a refreshed effect can fade again.
				if (!_once)
				{
					_alphaTransition = new Transition1D(StartAlpha, 0f, ThreeSeconds);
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
				// Reverse turns the finished darkening back toward its start value, and the block
				// above keeps updating it while it is unfinished, so the background lightens
				// during the last second.
				if (_colorTransition.IsFinished)//start unhiding
				{
					_colorTransition.Reverse();
				}

				// The curve is no longer sampled here; the body keeps its last curve position and
				// adds the drift vector on each frame.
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
			_components.GameplayScreen.BackgroundColor.Remove(Id);
            _components.GameplayScreen.AnimationsRenderer.RemoveClip(_clipRenderer);
		}

		public override void Draw(GameTime time)
		{
			base.Draw(time);

			var cameraPos = _components.Camera.Position.ToVector2();
			// Both eyes are drawn before the body and with the same alpha.
			Renderer.DrawGraphics(_leftEye, cameraPos + _bodyPos + LeftEyeOffset - _bodyOrigin, Color.White * _alpha);
			Renderer.DrawGraphics(_rightEye, cameraPos + _bodyPos + RightEyeOffset - _bodyOrigin, Color.White * _alpha);
			Renderer.DrawGraphics(_body, cameraPos + _bodyPos - _bodyOrigin, Color.White * _alpha);
		}
	}
}
