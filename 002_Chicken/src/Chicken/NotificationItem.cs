/*
 * Fades one line of notification text in over half a second, holds it, then fades it out and sets
 * Finished. Update moves through these phases with one opacity transition and the _once flag:
 * fade-in, idle counting, then a reversed fade-out. Draw uses the transition value as the text
 * alpha.
 */
using System;
using System.Linq;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Chicken.UserControls;
using Jalnonor.Games.Common;
using Chicken.Extensions;

namespace Chicken {
    public class NotificationItem {
        /// <summary>
        /// Static, so the hold time is shared by every item.
        /// </summary>
        public static TimeSpan IdleTime = TimeSpan.FromSeconds(1.5f);

        /// <summary>
        /// Nudges the centered text 4 units downward.
        /// </summary>
        private readonly Vector2 ExtraTextOffset = new Vector2(0f, 4f);

        private SpriteFont _font;
        private string _text;
        private bool _isFactTrue;

        private Vector2 _posOffset;

        private TimeSpan _currentIdleTime;
        private TimeSpan _transitionTime = TimeSpan.FromSeconds(0.5f);

        private Transition1D _opacityTransition;

        private bool _once;

        private bool _firstOpacityTransitionFinished;
        public bool FirstOpacityTransitionFinished {
            get {
                return _firstOpacityTransitionFinished;
            }
            set {
                _firstOpacityTransitionFinished = value;
            }
        }

        public bool Finished { get; set; }

        private GameComponents _components = GameComponents.Instance;

        public NotificationItem(SpriteFont font, string text, Vector2 size, bool isTrue, Vector2 parentPos) {
            _isFactTrue = isTrue;
            _font = font;
            _text = text;

            _opacityTransition = new Transition1D(0f, 1f, _transitionTime);
            _currentIdleTime = TimeSpan.FromSeconds(0.0f);
            _once = false;

            Vector2 vMeasure = _font.MeasureString(_text);
            // Centers the measured text inside the given size, measured from zero, so the draw
            // position is relative to the control.
            _posOffset = ControlHelpers.CenterPosition(Vector2.Zero, size, vMeasure) + ExtraTextOffset;

            Finished = false;
            _firstOpacityTransitionFinished = false;
        }

        public void Update(GameTime gameTime) {
            if(!Finished) {
                _opacityTransition.Update(gameTime);

                // _once false means the item is still in fade-in or hold; this block marks the
                // first fade complete and counts hold time.
                if(_opacityTransition.IsFinished && !_once) {
                    _firstOpacityTransitionFinished = true;
                    // Hold time builds up frame by frame; the fade-out starts on the first update
                    // after it exceeds IdleTime.
                    if(_currentIdleTime.TotalSeconds > IdleTime.TotalSeconds) {
                        _opacityTransition.Reverse();
                        _once = true;
                        _currentIdleTime = TimeSpan.FromSeconds(0.0f);

                    }
                    else
                        _currentIdleTime += gameTime.ElapsedGameTime;
                }
                // _once true means the reversed fade-out is running; the item finishes once that
                // transition also reports finished.
                if(_opacityTransition.IsFinished && _once) {
                    Finished = true;
                }
            }
        }

        public void Draw(GameTime gameTime, Vector2 controlOffset) {
            // add camera off offset for now
            Vector2 camOff = _components.Camera.Position.ToVector2();
            // Text is black, with alpha from the current opacity; its position adds the camera,
            // the centering offset and the panel position.
            Renderer.DefaultSpriteBatch.DrawString(_font, _text, camOff + _posOffset + controlOffset, Color.Black * _opacityTransition.Value);
        }
    }
}
