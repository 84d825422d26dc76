/*
 * A toggle button that holds graphics for its inactive and active states and shows the one that
 * matches its state. A click flips the state and raises Click at once. The shown graphics change
 * only when the base button next reports Idle, through OnStateChanged. Position and Alpha are
 * copied to both graphics, so whichever one is swapped in already matches.
 */
namespace Chicken.UserControls {
    using Jalnonor.Games.Common;
    using Jalnonor.Games.Common.Input;
    using Jalnonor.Games.Common.Rendering;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Chicken.UserControls.FancyButtons;

    /// <summary>
    /// A two state button, used for situations such as music on/off etc.
    /// plus convenience constructors with different combos of graphics.
    /// </summary>
    class PushedButton : Button {
        /// <summary>
        /// Between a click and the next Idle state, this can differ from the graphics on screen.
        /// </summary>
        private bool _activated;
        /// <summary>
        /// Set by a click and cleared on the next Idle state or by Reset; it marks a pending
        /// graphics swap.
        /// </summary>
        private bool _switchGraphicsOnFirstIdle;
        private ButtonGraphics _activeGraphics;
        private ButtonGraphics _inactiveGraphics;

        public delegate void ClickHandler(PushedButton sender);
        public event ClickHandler Click;

        /// <summary>
        /// Unlike a click, setting this resets both graphics and swaps them at once.
        /// </summary>
        public bool Activated {
            get { return _activated; }
            set {
                _activated = value;
                _activeGraphics.Reset();
                _inactiveGraphics.Reset();
                _fg = Activated ? _activeGraphics : _inactiveGraphics;
            }
        }

        /// <summary>
        /// The base button starts with the graphics that match the initial state.
        /// </summary>
        public PushedButton(ButtonGraphics normal, ButtonGraphics pushed, bool activated, TextBlock text, Vector2 offset)
            : base(activated ? pushed : normal, null, text, offset, 0.1f, 0.2f) {
                _inactiveGraphics = normal;
                _activeGraphics = pushed;
                _activated = activated;
        }

        public PushedButton(ButtonGraphics normal, ButtonGraphics pushed, bool activated, string text = null, Color? color = null, 
            EFont font = EFont.SFCartoonist18, Vector2 offset = default(Vector2))
            : base(activated ? pushed : normal, null, text, color, offset, 0.1f, 0.2f, font) {
                _inactiveGraphics = normal;
                _activeGraphics = pushed;
                _activated = activated;
        }

        /// <summary>
        /// Wraps each render element in ScalingGraphics and passes them to the constructor above.
        /// </summary>
        public PushedButton(RenderElement2D normal, RenderElement2D clicked, bool activated, string text = null, Color? color = null, 
            EFont font = EFont.SFCartoonist18, Vector2 offset = default(Vector2))
            : this( new ScalingGraphics(normal), new ScalingGraphics(clicked), activated, text, color, font, offset){
        }

        /// <summary>
        /// Click handlers already see the toggled Activated value, because it is flipped before the
        /// event is raised.
        /// </summary>
        protected override void OnClick() {
            _activated = !_activated;
            _switchGraphicsOnFirstIdle = true;

            if (Click != null) {
                Click(this);
            }

            base.OnClick();
        }

        protected override void OnStateChanged(ButtonState oldState, ButtonState newState) {
            base.OnStateChanged(oldState, newState);

            // Swaps only on the first Idle after a click; later state changes leave the graphics
            // as they are.
            if (newState == ButtonState.Idle && _switchGraphicsOnFirstIdle) {
                _switchGraphicsOnFirstIdle = false;
                _activeGraphics.Reset();
                _inactiveGraphics.Reset();
                _fg = Activated ? _activeGraphics : _inactiveGraphics;
            }
        }

        /// <summary>
        /// Chooses by Activated, so between a click and the next Idle this can return the graphics
        /// still on screen.
        /// </summary>
        private ButtonGraphics UnshownGraphics(){
            if (Activated) return _inactiveGraphics;
            else return _activeGraphics;
        }

        /// <summary>
        /// Cancels a pending swap and resets the graphics that Activated does not select; the base
        /// Reset handles the rest.
        /// </summary>
        public override void Reset(){
            base.Reset();
            _switchGraphicsOnFirstIdle = false;
            UnshownGraphics().Reset();
        }

        public override Vector2 Position {
            get { return base.Position; }
            set {
                base.Position = value;
                _activeGraphics.Position = value;
                _inactiveGraphics.Position = value;
            }
        }

        public override float Alpha {
            get { return base.Alpha; }
            set {
                base.Alpha = value;
                _activeGraphics.Alpha = value;
                _inactiveGraphics.Alpha = value;
            }
        }

        
    }

}
