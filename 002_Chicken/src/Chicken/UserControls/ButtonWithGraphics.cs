using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;

namespace Chicken.UserControls
{
    /// <summary>
    /// A button that is a sprite
    /// </summary>
    public class ButtonWithGraphics : ControlBase 
    {
        #region "Delegares"
        public delegate void ClickHandler(ButtonWithGraphics source);
        #endregion

        #region "Events"
        public event ClickHandler Click;
        #endregion

        #region "Protected memb"
        /// <summary>
        /// The graphic to be drawn when not touched
        /// </summary>
        protected RenderElement2D _idleGraphics;

        /// <summary>
        /// The graphic to be drawn when touched, if available
        /// </summary>
        protected RenderElement2D _touchedGraphics;

        /// <summary>
        /// The width/height of the button
        /// </summary>
        protected Vector2 _size;
        #endregion

        #region "Private memb"
        /// <summary>
        /// Touch object that is responsible for all this
        /// </summary>
        private TouchSensor _sensor;
        
        /// <summary>
        /// Position of the button
        /// </summary>
        protected Vector2 _position;

        /// <summary>
        /// True if touching in the previous frame
        /// </summary>
        private bool _prevTouching;

        #endregion

        #region "Properties"

        public TouchSensor Sensor
        {
            get
            {
                return _sensor;
            }
            set
            {
                _sensor = value;
            }
        }

        public bool Touching
        {
            get
            {
                return _sensor.Touching;
            }
        }

        #endregion

        #region "Construction/destruction"

        /// <summary>
        /// idle must not be null, because its size sets both the button size and the sensor size.
        /// touched may be null, and every use of it is guarded.
        /// </summary>
        public ButtonWithGraphics( RenderElement2D idle,  RenderElement2D touched )
        {
            _idleGraphics = idle;
            _touchedGraphics = touched;

            // Size is taken once here, so later SetScale calls change neither Size nor the sensor.
            // Use SetSenzorSizeAndOrigin to resize the sensor.
            _size = idle.Size;
            //will take input only on tap, by default
            _sensor = new TouchSensor(_size, Camera.NoCamera, ChickenGestureType.Tap);
        }
        #endregion

        #region "Base class overrides"

        /// <summary>
        /// Updates the button
        /// </summary>
        /// <param name="time">the game time</param>
        public override void Update(GameTime time)
        {
            base.Update(time);
            _idleGraphics.Update((float)time.ElapsedGameTime.TotalSeconds);
            
            if (_touchedGraphics != null)
            {
                _touchedGraphics.Update( (float)time.ElapsedGameTime.TotalSeconds);
            }
        }
        /// <summary>
        /// The click sound plays even when nothing is subscribed to Click.
        /// </summary>
        protected virtual void OnClick()
        {
            GameComponents.Instance.Audio.PlayClick();	
            if (Click != null)
            {
                Click(this);

            }
        }

        public void SetSenzorSizeAndOrigin(Vector2 size, Vector2 origin)
        {
            _sensor.Size = size;
            _sensor.Origin = origin;
        }
        /// <summary>
        /// Draws the button
        /// </summary>
        /// <param name="time">the game time</param>
        public override void Draw(GameTime time)
        {
            if ( Touching)
            {
                if (_touchedGraphics != null)
                {
                    // Restarting only on the first touched frame makes an animated touched graphic
                    // play from its start on each new press, instead of resuming where it stopped.
                    if (!_prevTouching)
                    {
                        AnimatedSprite sprite = _touchedGraphics as AnimatedSprite;
                        if ( sprite != null )
                        {
                            sprite.RestartAnimation();
                        }
                    }
                    Renderer.DrawGraphics(_touchedGraphics);
                }
            }
            else
            {
                Renderer.DrawGraphics(_idleGraphics);
            }
            // This is recorded in Draw rather than in HandleInput, so the restart above relies on
            // Draw running every frame.
            _prevTouching = Touching;
            _sensor.Draw(time);
        }

        /// <summary>
        /// Handles the touch input
        /// </summary>
        /// <param name="inp">the input state</param>
        public override void HandleInput(InputState inp)
        {
            _sensor.HandleInput(inp);

            // Any number of taps in one input frame raises a single click.
            if (_sensor.Taps.Count > 0)
            {
                OnClick();
            }
        }
        #endregion

        #region "Base class property override"
        public override Vector2 Size
        {
            get 
            {
                return _size;
            }
        }

        /// <summary>
        /// Gets or sets the position of the button
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                _idleGraphics.Position = _position;
                if (_touchedGraphics != null) _touchedGraphics.Position = _position;
                // The sensor follows the position but keeps its own origin; set that with
                // SetSenzorSizeAndOrigin.
                _sensor.Position = _position;
            }
        }

        public override float Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                base.Alpha = value;
                // Alpha replaces the color with white scaled by alpha, so any tint set on the
                // graphics is lost.
                _idleGraphics.Color = Color.White * value;
                if (_touchedGraphics != null) _touchedGraphics.Color = Color.White * value;
            }
        }

        #endregion

        #region "Misc"
        /// <summary>
        /// This scales only the graphics; Size and the sensor stay as they were.
        /// </summary>
        internal void SetScale(Vector2 vector2)
        {
            _idleGraphics.Scale = vector2;
            if (_touchedGraphics != null) _touchedGraphics.Scale = vector2;
        }
		#endregion
    }
}
