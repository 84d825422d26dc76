/*
 * Implements a touch button with four states: idle, transitioning to pressed, pressed and
 * transitioning to idle. HandleInput passes input to the touch sensor and the graphics, sets the
 * state from whether the sensor is touched, and raises Click for each touch pair whose press and
 * release lie under 15 pixels apart. Update then reacts to any state change since its last call,
 * advances the transition timer, and hands the state and progress to the foreground and optional
 * background graphics. The optional text follows the foreground's alpha, scale and position.
 * Setting Position or Alpha pushes the value to every part.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.UserControls.FancyButtons
{
  internal class Button : ControlBase, IResettable
  {
    #region Fields

    /// <summary>
    /// The greatest distance in pixels between a press and its release for the touch pair to count
    /// as a tap.
    /// </summary>
    private const float DistanceForTap = 15;

    private TextBlock _text;
    private TouchSensor _sensor;
    /// <summary>
    /// _currentTransitionTime counts the time spent in the running transition. Dividing it by the
    /// on or off time gives the progress, where 1 means done.
    /// </summary>
    private TimeSpan _transitionOnTime,
      _transitionOffTime,
      _currentTransitionTime;
    /// <summary>
    /// _oldState is the state Update last saw. Update compares it with _state to notice changes
    /// made by HandleInput or by a finished transition.
    /// </summary>
    protected ButtonState _oldState,
      _state;
    protected ButtonGraphics _fg,
      _bg;
    private Vector2 _textOffset;
    /// <summary>
    /// _pressMoveY is measured in text heights. _pressedPosition runs from 0 at idle to 1 when
    /// fully pressed, and it scales that move.
    /// </summary>
    private float _pressMoveY;
    private float _pressedPosition;
    /// <summary>
    /// Set when a tap fires a click. While it is set, lifting the touch does not send a press in
    /// progress back toward idle. UpdateState clears it whenever it sees Idle.
    /// </summary>
    private bool _goThroughAllTransitions;

    #endregion Fields

    #region Events

    public delegate void ClickHandler(Button source);

    public event ClickHandler Click;

    #endregion Events

    #region Constructors

    /// <summary>
    /// Wraps the raw render elements in ScalingGraphics that grow by 0.1 while pressed, and wraps
    /// the background only when one is given.
    /// </summary>
    public Button(RenderElement2D fg,
      RenderElement2D bg = null,
      string text = null,
      Color? textColor = null,
      Vector2 textOffset = default(Vector2),
      float transitionToPressedSeconds = 0.1f,
      float transitionToIdleSeconds = 0.2f,
      EFont textFont = EFont.SFCartoonist18,
      TouchSensor touchSensor = null)
      : this(new ScalingGraphics(fg, maxScale: 0.1f),
        (bg == null) ? null : new ScalingGraphics(bg, maxScale: 0.1f),
        text,
        textColor,
        textOffset,
        transitionToPressedSeconds,
        transitionToIdleSeconds,
        textFont,
        touchSensor)
    { }

    /// <summary>
    /// A button whose graphics shrink by <paramref name="downScale"/> when pressed (grow by 0.1 when none is given).
    /// </summary>
    public Button(RenderElement2D fg,
      RenderElement2D bg,
      TouchSensor sensor,
      float? downScale = null)
      : this(downScale.HasValue ? new ScalingGraphics(fg, downScale.Value) : new ScalingGraphics(fg, maxScale: 0.1f),
        (bg == null) ? null : (downScale.HasValue ? new ScalingGraphics(bg, downScale.Value) : new ScalingGraphics(bg, maxScale: 0.1f)),
        (TextBlock)null,
        sensor: sensor)
    { }

    /// <summary>
    /// A text button with no background, no text offset and the default transitions of 0.1 and 0.2
    /// seconds.
    /// </summary>
    public Button(ButtonGraphics fg,
      Color? textColor,
      EFont textFont,
      string text)
      : this(fg, null, text, textColor, default(Vector2), 0.1f, 0.2f, textFont)
    {
    }

    /// <summary>
    /// Builds the TextBlock from the string, or passes no text when the string is null, then hands
    /// off to the main constructor.
    /// </summary>
    public Button(ButtonGraphics fg,
      ButtonGraphics bg,
      string text,
      Color? textColor = null,
      Vector2 textOffset = default(Vector2),
      float transitionToPressedSeconds = 0.1f,
      float transitionToIdleSeconds = 0.2f,
      EFont textFont = EFont.SFCartoonist18,
      TouchSensor touchSensor = null)
      : this(fg, bg, CreateText(text, textFont, textColor), textOffset, transitionToPressedSeconds, transitionToIdleSeconds, touchSensor)
    {
    }

    /// <param name="hoverMinusStep">seconds the button takes to go down into the pressed state</param>
    /// <param name="hoverPlusStep">seconds the button takes to come back up to idle</param>
    public Button(ButtonGraphics fg,
      ButtonGraphics bg,
      TextBlock text,
      float hoverMinusStep,
      float hoverPlusStep)
      : this(fg, bg, text, default(Vector2), hoverMinusStep, hoverPlusStep)
    {
    }

    /// <param name="scaleChange">the scale change of the graphics while pressed</param>
    /// <param name="pressMoveY">how far the text moves down while pressed, in text heights</param>
    public Button(ButtonGraphics fg,
      ButtonGraphics bg,
      TextBlock text,
      float scaleChange,
      float pressMoveY,
      Vector2 textOffset = default(Vector2))
      : this(fg, bg, text, textOffset)
    {
      // Set after the main constructor has run. It reaches only graphics that are ScalingGraphics,
      // and this constructor keeps the default transition times.
      HoverScale = scaleChange;
      _pressMoveY = pressMoveY;
    }

    public Button(ButtonGraphics fg,
      ButtonGraphics bg = null,
      TextBlock text = null,
      Vector2 textOffset = default(Vector2),
      float transitionToPressedSeconds = 0.1f,
      float transitionToIdleSeconds = 0.2f,
      TouchSensor sensor = null)
    {
      this._fg = fg;
      this._bg = bg;
      this._text = text;
      // Centring the text's origin lets PositionText place the text by its middle.
      if (this._text != null)
        this._text.Origin = this._text.UnscaledSize / 2;
      this._textOffset = textOffset;
      this._transitionOnTime = TimeSpan.FromSeconds(transitionToPressedSeconds);
      this._transitionOffTime = TimeSpan.FromSeconds(transitionToIdleSeconds);

      // A default sensor covers the whole button Size, which includes the text below the
      // foreground, so _fg, _text and _textOffset must be assigned first. Its origin matches the
      // foreground's scaled origin, so the touch area lines up with the drawn graphics.
      if (sensor == null)
      {
        this._sensor = new TouchSensor(Size);
        this._sensor.Origin = this._fg.Origin * this._fg.Scale;
      }
      else
        this._sensor = sensor;
    }

    #endregion Constructors

    #region Properties

    public TextBlock Text
    {
      get { return _text; }
    }

    public TouchSensor Sensor
    {
      get { return _sensor; }
    }

    public ButtonGraphics Background
    {
      get { return _bg; }
    }

    public ButtonGraphics Foreground
    {
      get { return _fg; }
    }

    /// <summary>
    /// Reads and writes the sensor's camera; the button keeps no camera of its own.
    /// </summary>
    public Camera Camera
    {
      get { return _sensor.Camera; }
      set { _sensor.Camera = value; }
    }

    public bool Touching
    {
      get { return _sensor.Touching; }
    }

    /// <summary>
    /// The scale change the graphics jump to as soon as a press starts.
    /// </summary>
    public float StartScale
    {
      // Reads only the foreground and returns 0 when it is not ScalingGraphics. The setter updates
      // whichever graphics are ScalingGraphics and skips the others.
      get { return _fg is ScalingGraphics sg ? sg.StartScale : 0; }
      set
      {
        if (_fg is ScalingGraphics fg)
          fg.StartScale = value;
        if (_bg is ScalingGraphics bg)
          bg.StartScale = value;
      }
    }

    /// <summary>
    /// The scale change the graphics reach while pressed.
    /// </summary>
    public float HoverScale
    {
      get { return _fg is ScalingGraphics sg ? sg.HoverScale : 0; }
      set
      {
        if (_fg is ScalingGraphics fg)
          fg.HoverScale = value;
        if (_bg is ScalingGraphics bg)
          bg.HoverScale = value;
      }
    }
    #endregion Properties

    #region Methods

    /// <summary>
    /// Returns a textOffset that puts the text's centre on point, given in the sprite's own pixels,
    /// at scale 1. PositionText puts the text centre at the foreground's bottom plus half the text
    /// height, and this Y cancels both; X cancels the origin in the same way. For example, point
    /// (50, 30), size (100, 80), origin (50, 40) and text height 20 give (0, -60).
    /// </summary>
    public static Vector2 OffsetForPointInSprite(Vector2 point, Vector2 size, Vector2 origin, float textHeight)
    {
      var xOffset = point.X - origin.X;
      var yOffset = point.Y - size.Y - textHeight / 2;
      return new Vector2(xOffset, yOffset);
    }

    private static TextBlock CreateText(string text, EFont font, Color? textColor)
    {
      if (text == null)
        return null;
      // A missing colour defaults to white.
      Color c = textColor != null ? textColor.Value : Color.White;
      TextBlock txtBlock = new TextBlock(text, GameComponents.Instance.Fonts[font], c, 400);
      return txtBlock;
    }

    /// <summary>
    /// Only the two transition states have a duration; asking for Idle or Pressed throws.
    /// </summary>
    protected TimeSpan TransitionTime(ButtonState state)
    {
      switch (state)
      {
        case ButtonState.TransitioningToPressed:
          return _transitionOnTime;
        case ButtonState.TransitioningToIdle:
          return _transitionOffTime;
        default:
          throw new ArgumentException("Not a transition state");
      }
    }

    /// <summary>
    /// Entering a transition from a resting state starts the timer at zero. Switching straight
    /// between the two transitions keeps the visual progress: the fraction done of the old
    /// transition becomes the fraction left of the new one. For example, with on 0.1 s and off 0.2
    /// s, reversing at 0.05 s (half pressed) gives a timer of 0.2 × 0.5 = 0.1 s, so the release
    /// starts at half pressed. Entering a resting state leaves the timer unchanged.
    /// </summary>
    private void UpdateTransitionTime(ButtonState oldState, ButtonState newState)
    {
      var newIsTransition = IsTransitionState(newState);
      var oldIsTransition = IsTransitionState(oldState);
      if (newIsTransition && !oldIsTransition)
        _currentTransitionTime = new TimeSpan();
      else if (newIsTransition)
      {
        var currentPosition = TransitionPosition(_currentTransitionTime, TransitionTime(oldState));
        var currentTransitionPosition = 1 - currentPosition;
        _currentTransitionTime = TimeSpan.FromSeconds(TransitionTime(newState).TotalSeconds * currentTransitionPosition);
      }
    }

    private static bool IsTransitionState(ButtonState state)
    {
      return state == ButtonState.TransitioningToIdle || state == ButtonState.TransitioningToPressed;
    }

    private float TransitionPosition(TimeSpan currentTime, TimeSpan transitionTime)
    {
      return (float)(currentTime.TotalSeconds / transitionTime.TotalSeconds);
    }

    /// <summary>
    /// Runs from Update on the frame after the state changes. An override must call this base
    /// method, or the timer and graphics fall out of step.
    /// </summary>
    protected virtual void OnStateChanged(ButtonState oldState, ButtonState newState)
    {
      UpdateTransitionTime(oldState, newState);
      _fg.OnStateChanged(oldState, newState);
      if (_bg != null)
        _bg.OnStateChanged(oldState, newState);
    }

    public override void Update(GameTime time)
    {
      // The state change is handled before the timer advances, so a new transition adds time to
      // its reset or remapped value. _oldState is synced right after, so each change is handled
      // once.
      if (this._oldState != this._state)
        this.OnStateChanged(this._oldState, this._state);
      this._oldState = this._state;

      base.Update(time);
      float transitionPosition = 0;
      if (_state == ButtonState.TransitioningToPressed)
      {
        _currentTransitionTime += time.ElapsedGameTime;
        // Once the timer passes the duration, the state becomes Pressed. Progress is still
        // computed for this frame, and it may exceed 1.
        if (_currentTransitionTime > _transitionOnTime)
          _state = ButtonState.Pressed;
        transitionPosition = TransitionPosition(_currentTransitionTime, _transitionOnTime);
      }
      else if (_state == ButtonState.TransitioningToIdle)
      {
        _currentTransitionTime += time.ElapsedGameTime;
        if (_currentTransitionTime > _transitionOffTime)
          _state = ButtonState.Idle;
        transitionPosition = TransitionPosition(_currentTransitionTime, _transitionOffTime);
      }

      // _pressedPosition is clamped to the range 0 to 1. Once a transition finishes, it snaps to 1
      // for Pressed or 0 for Idle.
      if (_state == ButtonState.TransitioningToPressed)
        _pressedPosition = Math.Min(1, transitionPosition);
      else if (_state == ButtonState.TransitioningToIdle)
        _pressedPosition = Math.Max(0, 1 - transitionPosition);
      else
        _pressedPosition = _state == ButtonState.Pressed ? 1 : 0;

      _sensor.Update(time);
      // The graphics get the state as it stands now. On the frame a transition ends, they run
      // their Pressed or Idle update rather than the transition update.
      if (_bg != null)
        _bg.Update(time, _state, transitionPosition);
      _fg.Update(time, _state, transitionPosition);
      // The text is updated after the foreground, because it copies the foreground's new alpha and
      // scale.
      UpdateText();
    }

    private void UpdateText()
    {
      if (_text == null)
        return;

      _text.Alpha = _fg.Alpha;
      _text.Scale = _fg.Scale.X;

      PositionText();
    }

    private void PositionText()
    {
      // The text centre goes under the foreground. Y is the foreground's bottom edge (position
      // minus scaled origin plus height) plus half the text height. X is the foreground's origin,
      // which is its centre when ScalingGraphics centred the origin. The offset scales with the
      // foreground. Pressing adds pressMoveY text heights times _pressedPosition.
      var yOffset = _fg.Size.Y - (_fg.Origin.Y * _fg.Scale.Y) + _fg.Position.Y + _text.Size.Y / 2;
      var xOffset = _fg.Position.X;
      _text.Position = new Vector2(xOffset, yOffset) + _textOffset * _fg.Scale
        + new Vector2(0, _pressMoveY * _text.Size.Y * _pressedPosition);
    }

    /// <summary>
    /// The sensor handles input first, so Touching and TouchPairs reflect this frame before
    /// UpdateState reads them.
    /// </summary>
    public override void HandleInput(InputState input)
    {
      base.HandleInput(input);
      _sensor.HandleInput(input);
      if (_bg != null)
        _bg.HandleInput(input);
      _fg.HandleInput(input);

      UpdateState(_sensor.Touching, _sensor.TouchPairs);
    }

    /// <summary>
    /// From Idle, a touch starts pressing, and a touch also turns a release back into a press.
    /// Lifting the touch turns pressing back unless a tap has set the flag, and starts the release
    /// from Pressed. The graphics react on the next Update.
    /// </summary>
    private void UpdateState(bool touching, List<TouchPair> pairs)
    {
      switch (_state)
      {
        case ButtonState.Idle:
          _goThroughAllTransitions = false;
          if (touching)
            _state = ButtonState.TransitioningToPressed;
          break;
        case ButtonState.TransitioningToPressed:
          if (!touching && !_goThroughAllTransitions)
            _state = ButtonState.TransitioningToIdle;
          break;
        case ButtonState.Pressed:
          if (!touching)
            _state = ButtonState.TransitioningToIdle;
          break;
        case ButtonState.TransitioningToIdle:
          if (touching)
            _state = ButtonState.TransitioningToPressed;
          break;
      }

      TryTriggerClick(pairs);
    }

    /// <summary>
    /// Every pair that goes from press to release within DistanceForTap fires a click, so several
    /// taps in one input frame raise several Click events.
    /// </summary>
    private void TryTriggerClick(List<TouchPair> pairs)
    {
      foreach (var p in pairs)
      {
        if (p.Start.Touch.State == TouchLocationState.Pressed && p.End.Touch.State == TouchLocationState.Released)
        {
          var start = p.Start.Touch.Position;
          var end = p.End.Touch.Position;
          if (Vector2.Distance(end, start) < DistanceForTap)
          {
            _goThroughAllTransitions = true;
            OnClick();
          }
        }
      }
    }

    /// <summary>
    /// Plays the click sound, then raises Click through a local copy of the handler list.
    /// </summary>
    protected virtual void OnClick()
    {
      GameComponents.Instance.Audio.PlayClick();
      var c = Click;
      if (c != null)
        c(this);
    }

    /// <summary>
    /// Drawn back to front: background, foreground, text, then the sensor.
    /// </summary>
    public override void Draw(GameTime time)
    {
      base.Draw(time);
      if (_bg != null)
        _bg.Draw(time);
      _fg.Draw(time);
      if (_text != null)
        _text.Draw(time);

      _sensor.Draw(time);
    }
    #endregion Methods

    #region IAm2D

    #region Properties

    public override float Alpha
    {
      get
      {
        return base.Alpha;
      }
      // Pushes the alpha to every part. Each Update also copies the foreground's alpha onto the
      // text.
      set
      {
        base.Alpha = value;
        if (_bg != null)
          _bg.Alpha = value;
        _fg.Alpha = value;
        if (this._text != null)
          this._text.Alpha = value;
      }
    }

    public Vector2 TopLeft
    {
      get
      {
        // Position sits at the foreground's scaled origin. For example, Position (200, 100),
        // origin (50, 40) and scale 1 give a top-left of (150, 60).
        return Position - _fg.Origin * _fg.Scale;
      }
      set
      {
        var newPosition = value + _fg.Origin * _fg.Scale;
        Position = newPosition;
      }
    }

    public Vector2 CenterPosition
    {
      get
      {
        // Uses the full Size, so the centre takes in any text below the foreground.
        return TopLeft + Size / 2;
      }
      set
      {
        TopLeft = value - Size / 2;
      }
    }

    public override Vector2 Position
    {
      get
      {
        return base.Position;
      }
      // All graphics and the sensor share one position. The text is not set directly but
      // repositioned from the foreground.
      set
      {
        base.Position = value;
        _fg.Position = value;
        _sensor.Position = value;
        if (_bg != null)
          _bg.Position = value;
        if (this._text != null)
          PositionText();
      }
    }

    public override Vector2 Size
    {
      get
      {
        var textSize = Vector2.Zero;
        if (this._text != null)
          textSize = this._text.Size;
        // Width is the foreground's. Height adds the text height plus the vertical offset, but
        // never less than zero. For example, a 100×50 foreground with 20-pixel text and offset Y
        // -5 gives 100×65; offset -30 gives 100×50.
        return new Vector2(_fg.Size.X, _fg.Size.Y + Math.Max(0, textSize.Y + _textOffset.Y));
      }
      set
      {
        // Size is derived from the parts and cannot be set.
        throw new NotSupportedException();
      }
    }
    #endregion Properties

    public virtual void Reset()
    {
      _fg.Reset();
      if (_bg != null)
        _bg.Reset();
      UpdateText();
      _goThroughAllTransitions = false;
      _state = ButtonState.Idle;
      // Matching _oldState to the new state stops the next Update from calling OnStateChanged for
      // the reset.
      _oldState = _state;

    }
    #endregion IAm2D
  }
}
