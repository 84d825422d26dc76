/*
 * Shows one stacked delayed effect as a frame with the effect icon, a red count and a tap sensor,
 * sliding in from x 480. A Transition1D running from 0 to 1 drives the slide: on each frame while
 * it is unfinished, Update places the parts at 480 minus the value times the frame width. A tap
 * with a positive count applies one use. Reaching zero turns the transition toward 0 so the
 * trigger slides back out, and raising the count again turns it back in. Static events report each
 * use and the first completed slide-in.
 */
using System;
using System.Text;
using Chicken.SpecialEffects;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common;

namespace Chicken.Effects
{
    public class DelayedEffectTrigger : PanelBase
    {
        private const float SenzorYOffset = -16.5f;
        public delegate void DelayedEffectTriggerHandler(EEffect name);

        private int _count;
        private Transition1D _transition;

        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Offset of the icon from the frame's position.
        /// </summary>
        private readonly Vector2 _effectOffset = new Vector2(12, 5);
        private StaticSprite _frameBg;
        private StaticSprite _effectSprite;
        private StringBuilder _countStringBuilder;
        private float _yOffset;
        private TouchSensor _sensor;
        private CollectibleEffect _effect;
        private SpriteFont _font;
        private Vector2 _textPos;
        /// <summary>
        /// Guards DelayedTransitionInFinished so it fires at most once per trigger; nothing resets
        /// it after the constructor.
        /// </summary>
        private bool _doThisOnce;

        public static event DelayedEffectTriggerHandler DelayedEffectTriggered;

        public int Count
        {
            get { return _count; } 
            set
            {
                _count = value;
                _countStringBuilder.Remove(0, _countStringBuilder.Length);
                _countStringBuilder.Append(_count);
                // Places the text against the fully slid-in frame. While the trigger is still
                // moving, SetPositions recomputes it from the animated position.
                var pos = new Vector2(480 - _frameBg.Size.X, _yOffset);
                UpdateTextPos(pos);
                // Raising the count while sliding out turns the trigger back in.
                if (IsTransitioningOff && _count > 0)
                {
                    _transition.ReverseInPlace();
                }
            }
        }

        public float YOffset { get { return _yOffset; } set { _yOffset = value; } }
        public TouchSensor Sensor { get { return _sensor; } set { _sensor = value; } }
        public CollectibleEffect Effect { get { return _effect; } set { _effect = value; } }
        public static event DelayedEffectTriggerHandler DelayedTransitionInFinished;
        public DelayedEffectTrigger(DelayedEffectManager man, CollectibleEffect effect, float yOffset, int count=1)
        {
            // Created first because the Count setter below writes into it.
            _countStringBuilder = new StringBuilder();
            _effect = effect;
            _yOffset = yOffset;
            _transition = new Transition1D(0, 1, TimeSpan.FromSeconds(0.2f));
            _sensor = new TouchSensor(new Vector2(100, 95), ChickenGestureType.Tap);
            _frameBg = man.SpriteSheet.GetSprite("StackableCollectibleRama");
            _effectSprite = effect.GetSprite();
            // Scales the icon to 50 by 50, whatever its source size.
            _effectSprite.Scale = (new Vector2(50.0f) / _effectSprite.UnscaledSize);
            _font = _components.Fonts[EFont.HashuFontLarger];
            // A trigger built with no uses starts as a finished 1-to-0 transition parked at x 480,
            // with its count text hidden until a new use turns it back in.
            if (count == 0)
            {
                _transition.EndValue = 0;
                _transition.StartValue = 1;
                _transition.CurrentTime = _transition.TotalTime;
                _transition.IsFinished = true;
                PositionTrigger(0);
            }
            // Must follow the sprite and font setup, because the setter measures the text and
            // reads the frame size.
            Count = count;
            _doThisOnce = false;
            this.AddControl(_sensor);
        }

        /// <summary>
        /// An end value of 0 means the trigger is sliding out or has slid out.
        /// </summary>
        private bool IsTransitioningOff { get { return _transition.EndValue == 0; } }

        public void AddOneMore()
        {
            Count++;
            if (IsTransitioningOff)
            {
                _transition.ReverseInPlace();
            }
        }

        public void ApplyEffect()
        {
            // Decrements through the setter so the shown number updates. The use is spent before
            // TryAddEffect runs.
            Count--;
            _components.GameplayScreen.CollectibleEffectManager.TryAddEffect(_effect);
            Achievements.AchievementsTracker.CheckDelayedEffectsCount(_effect.Name);
            if (_count == 0)
            {
                TransitionOff();
            }
            if (DelayedEffectTriggered != null)
            {
                DelayedEffectTriggered(_effect.Name);
            }
        }

        private void TransitionOff()
        {
            // Uses Reverse once the transition has finished and ReverseInPlace while it is still
            // running.
            if (_transition.IsFinished)
            {
                _transition.Reverse();
            }
            else
            {
                _transition.ReverseInPlace();
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (!_transition.IsFinished)
            {
                PositionTrigger(_transition.Value);
            }
            _transition.Update(time);
            // Fires only after a slide-in completes. A count-0 trigger does not fire until it has
            // been turned back in.
            if (_transition.IsFinished && !IsTransitioningOff && !_doThisOnce)
            {
                _doThisOnce = true;
                if (DelayedTransitionInFinished != null)
                {
                    DelayedTransitionInFinished(_effect.Name);
                }
            }
        }

      
        private void PositionTrigger(float transitionValue)
        {
            var xPos = 480 - transitionValue*_frameBg.Size.X;
            var yPos = _yOffset;
            var position = new Vector2(xPos, yPos);
            SetPositions(position);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            // Applies at most one use per frame, however many taps the sensor holds, and only when
            // the player allows delayed collectibles and a use remains.
            if (_sensor.Taps.Count > 0 && _components.GameplayScreen.TestSubject.CanActivateDelayedCollectibles() && Count > 0)
            {
                ApplyEffect();
            }
        }

        private void SetPositions(Vector2 origin)
        {
            _frameBg.Position = origin;
            _effectSprite.Position = origin + _effectOffset;
            origin = UpdateTextPos(origin);

            // Right-aligns the sensor with the frame and lifts it 16.5 pixels above the frame's y.
            _sensor.Position = new Vector2(origin.X + _frameBg.Size.X - _sensor.Size.X, origin.Y + SenzorYOffset);
        }

        private Vector2 UpdateTextPos(Vector2 origin)
        {
            var size = _font.MeasureString(_countStringBuilder);
            // The text's right edge meets the frame's x and its bottom matches the frame's bottom:
            // with origin x 380 and text 24 wide, the text starts at x 356.
            _textPos = new Vector2(origin.X - size.X, origin.Y + _frameBg.Size.Y - size.Y);
            return origin;
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            Renderer.DrawGraphics(_frameBg);
            Renderer.DrawGraphics(_effectSprite);
            // The count is hidden only once the trigger has fully slid out.
            if (!IsTransitioningOff || !_transition.IsFinished)
            {
                Renderer.DefaultSpriteBatch.DrawString(_font, _countStringBuilder, _textPos, Color.Red);
            }
            _sensor.Draw(time);
        }
    }
}
