/*
 * The base for hint dialogs that dim the screen with a black overlay and slow gameplay while
 * shown. The state runs Hidden, TransitioningOn, Active, TransitioningOff, then Hidden again. Show
 * starts a 0.7-second fade-in, Active lasts 3 seconds, and a 1-second fade-out follows. Hide jumps
 * to the fade-out early. The current transition value drives both the overlay alpha, up to 0.5,
 * and this dialog's slow-down entry, from 1 to 4. ForceFinish removes that entry and sets
 * IsFinished. Subclasses override Update, Draw and SetAlpha and call the base first.
 */
using System;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.HUD.TimeSlowingDialogs
{
	public abstract class TimeSlowingDialog
	{
		public const char LineSeparator = '%';

		private const float MaxBlankAlpha = 0.5f;
		private const float MaxSlowDown = 4f;
		private static readonly TimeSpan TransitionOnTime = TimeSpan.FromSeconds(0.7);
		private static readonly TimeSpan TransitionOffTime = TimeSpan.FromSeconds(1);
		private static readonly TimeSpan ActiveTime = TimeSpan.FromSeconds(3);

		private StaticSprite _blank;
		private Transition1D _transitionOn;
		private Transition1D _transitionOff;
		private TimeSpan _remainingActiveTime;
		private State _state;

		public bool IsVisible
		{
			get
			{
				return _state != State.Hidden;
			}
		}

		public bool IsFinished { get; private set; }

		private enum State
		{
			Hidden,
			TransitioningOn,
			Active,
			TransitioningOff
		}

		/// <summary>
		/// The id keys this dialog's slow-down entry, so several dialogs keep separate factors.
		/// </summary>
		private ValueItemId _id = ValueItemId.NewId();

		protected TimeSlowingDialog()
		{
			CreateBlank();

			_transitionOn = new Transition1D(0, 1, TransitionOnTime);
			_transitionOff = new Transition1D(1, 0, TransitionOffTime);
			_state = State.Hidden;
			_remainingActiveTime = ActiveTime;
		}

		private void CreateBlank()
		{
			var sheet = GameComponents.Instance.GameplayScreensGroup.SpriteSheet;

			var blankRect = sheet.GetRectangle("Blank").WithoutBorders();
			_blank = sheet.GetSprite("Blank", blankRect);

			// The scale stretches the sprite to cover 480 by 800. For example, a 4 by 4 sprite
			// gets a scale of (120, 200).
			_blank.Scale = new Vector2(480, 800) / _blank.UnscaledSize;
			_blank.Color = Color.Black;
		}

		public void Show()
		{
			_transitionOn.Reinitialize();
			_state = State.TransitioningOn;
			_remainingActiveTime = ActiveTime;
			AddSlowDown();
		}

		private void AddSlowDown()
		{
			var screen = GameComponents.Instance.GameplayScreen;
			// Removing any entry under this id first means a repeated Show leaves one entry,
			// starting at 1.
			screen.SlowDownFactor.Remove(_id);
			screen.SlowDownFactor.Add(_id, 1.0f);
		}

		public void Hide()
		{
			// The guard stops a repeated Hide from restarting a fade-out that is already running.
			if(_state != State.TransitioningOff)
			{
				_transitionOff.Reinitialize();
				_state = State.TransitioningOff;
			}
		}

		public virtual void Update(GameTime time)
		{
			switch (_state)
			{
				case State.Hidden:
					// A hidden dialog does no update work.
					return;
				case State.TransitioningOn:
					TransitionOn(time);
					break;
				case State.Active:
					ActiveUpdate(time);
					break;
				case State.TransitioningOff:
					TransitionOff(time);
					break;
			}
		}

		private void ActiveUpdate(GameTime time)
		{
			_remainingActiveTime -= time.ElapsedGameTime;
			// The check is strictly below zero, so a remaining time of exactly zero stays Active
			// for one more frame.
			if (_remainingActiveTime.Ticks < 0)
			{
				_state = State.TransitioningOff;
			}
		}

		private void TransitionOn(GameTime time)
		{
			_transitionOn.Update(time);
			SetAlpha(_transitionOn.Value);
			SetSlowdown(_transitionOn.Value);

			if(_transitionOn.IsFinished)
			{
				_state = State.Active;
			}
		}

		private void SetSlowdown(float val)
		{
			var screen = GameComponents.Instance.GameplayScreen;
			// The factor runs linearly from 1 to 4. A value of 0 gives 1, 0.5 gives 2.5 and 1
			// gives 4.
			screen.SlowDownFactor.Replace(_id, 1 + val * (MaxSlowDown - 1));
		}

		protected virtual void SetAlpha(float val)
		{
			// A transition value of 1 gives the overlay its maximum alpha of 0.5.
			_blank.Alpha = MaxBlankAlpha * val;
		}

		private void TransitionOff(GameTime time)
		{
			// If Hide came during the fade-in, that fade-in finishes first. Until then, the
			// fade-out clock is not advanced, while alpha and slow-down already follow the
			// fade-out value.
			if (_transitionOn.IsFinished)
			{
				_transitionOff.Update(time);
			}
			else
			{
				_transitionOn.Update(time);
			}
			
			SetAlpha(_transitionOff.Value);
			SetSlowdown(_transitionOff.Value);

			if (_transitionOff.IsFinished)
			{
				ForceFinish();
			}
		}

		public void ForceFinish()
		{
			_state = State.Hidden;

			var screen = GameComponents.Instance.GameplayScreen;
			// Removing the entry returns gameplay to normal speed.
			screen.SlowDownFactor.Remove(_id);
			IsFinished = true;
		}

		public virtual void Draw(GameTime time)
		{
			_blank.Draw(time);
		}
	}
}
