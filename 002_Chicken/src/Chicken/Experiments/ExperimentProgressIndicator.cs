/*
 * A tappable panel that slides up out of view and back down. Each tap reverses the current
 * direction, and Update moves the panel by a Transition1D whose value is the upward offset.
 * LoadContent must run first, since it takes the size from the background sprite. SetHeight and
 * ResetDimensions rebuild the position, travel distance and touch area, and they put the panel
 * back in the visible state.
 */
using System;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Utils;
using Chicken.Textures;
using Chicken.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Experiments
{
	class ExperimentProgressIndicator : IControl
    {
        private TimeSpan _controlTransitionTime = TimeSpan.FromSeconds(0.75);
        private StaticSprite _background;
        private Vector2 _position;
        private Transition1D _transition;
        private float _transitionLimit;
        private EIndicatorState _state;
        private TouchSensor _sensor;
        
        public Vector2 Size { get; set; }

        public void LoadContent(ISpriteSheet sheet)
        {
            //  Gets container texture
            _background = sheet.GetSprite("ProgressIndicatorContainer");
            Size = _background.Size;

            ResetDimensions();
            Alpha = 1.0f;
        }

        public void SetHeight(int height)
        {
            var size = Size;
            size.Y = height;
            Size = size;

            ResetDimensions();
        }

        public void ResetDimensions()
        {
            // X is half of 480 minus the width, so a width of 200 places the panel at 140.
            _position = new Vector2((480 - Size.X) / 2.0f, 0);
            // The travel distance stops 15 short of the full height, so a strip 15 high stays on
            // screen when hidden; a height of 100 gives an offset of 85.
            _transitionLimit = Size.Y - 15;
            _transition = new Transition1D(0.0f, _transitionLimit, _controlTransitionTime);
            _state = EIndicatorState.Visible;

            _sensor = new TouchSensor(Size, Camera.NoCamera, Vector2.Zero, ChickenGestureType.Tap);
            _sensor.Position = _position;
        }


        public void Draw(GameTime gameTime)
        {
            // The sprite is shifted up by the amount it is taller than Size, so its bottom edge
            // lines up with the control's bottom after SetHeight. For example, a 120-high sprite
            // with height 80 is drawn 40 above the position.
            Renderer.DrawGraphics(_background, _position - new Vector2(0, _background.Size.Y - Size.Y), Color.White * Alpha);
        }

        public void HandleInput(InputState input)
        {
            _sensor.HandleInput(input);

            // Any tap toggles direction: a panel that is going or gone up starts down, and one
            // that is coming or already down starts up.
            if (_sensor.Taps.Count > 0)
            {
                if (_state == EIndicatorState.TransitiongOut || _state == EIndicatorState.Hidden)
                {
                    StartTransitionIn();
                }
                else if (_state == EIndicatorState.TransitioningIn || _state == EIndicatorState.Visible)
                {
                    StartTransitiongOut();
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            if(_state == EIndicatorState.TransitiongOut || _state == EIndicatorState.TransitioningIn)
            {
                    _transition.Update(gameTime);
                    // The value is negated so that a growing offset moves the panel upward.
                    _position.Y = -_transition.Value;
                    if (_transition.IsFinished)
                    {
                        if (_state == EIndicatorState.TransitioningIn)
                            _state = EIndicatorState.Visible;
                        if (_state == EIndicatorState.TransitiongOut)
                            _state = EIndicatorState.Hidden;
                    }
            }
        }

        private void StartTransitiongOut()
        {
            if (_state == EIndicatorState.TransitiongOut)
                return;
            // Mid-slide, the running transition is reversed from where it is, so the panel turns
            // around without jumping; otherwise a fresh slide from 0 to the limit starts.
            if (_state == EIndicatorState.TransitioningIn)
                _transition.ReverseInPlace();
            else
                _transition.SetNewParameters(0.0f, _transitionLimit, _controlTransitionTime);
            _state = EIndicatorState.TransitiongOut;
        }

        private void StartTransitionIn()
        {
            if (_state == EIndicatorState.TransitioningIn)
                return;
            // The same reversal as for sliding out; from rest, the slide runs from the limit back
            // to 0.
            if (_state == EIndicatorState.TransitiongOut)
                _transition.ReverseInPlace();
            else
                _transition.SetNewParameters(_transitionLimit, 0.0f, _controlTransitionTime);
            _state = EIndicatorState.TransitioningIn;
        }

        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public float Alpha { get; set; }
    }
}
