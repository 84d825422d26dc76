/*
 * Base for a button's visual layer. It wraps one RenderElement2D and forwards drawing, input,
 * alpha, position, origin, colour and scale to it. It also turns the button's state and transition
 * progress into a call to one of four abstract per-state updates. Subclasses decide how each state
 * looks and how Reset restores the resting look.
 */
using System;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;

namespace Chicken.UserControls.FancyButtons
{
  internal abstract class ButtonGraphics : IControl, IAm2D, IHavePosition, IResettable
  {
    protected RenderElement2D _graphics;

    public RenderElement2D Graphics
    {
      get { return _graphics; }
      // Replacing the element first copies position, origin, rotation, scale, alpha and colour
      // from the current one, so the new element takes the old one's place and look.
      set
      {
        TransferProperties(value, _graphics);
        _graphics = value;
      }
    }

    private void TransferProperties(RenderElement2D dst, RenderElement2D src)
    {
      dst.Position = src.Position;
      dst.Origin = src.Origin;
      dst.Rotation = src.Rotation;
      dst.Scale = src.Scale;
      dst.Alpha = src.Alpha;
      dst.Color = src.Color;
    }

    public ButtonGraphics(RenderElement2D graphics)
    {
      this._graphics = graphics;
    }

    public virtual void OnStateChanged(ButtonState oldState, ButtonState newState)
    {
    }

    /// <summary>
    /// The button calls this every frame with its current state. transitionPosition is the progress
    /// through the running transition, and it is passed only to the two transition updates.
    /// </summary>
    public virtual void Update(GameTime time, ButtonState state, float transitionPosition)
    {
      switch (state)
      {
        case ButtonState.Idle:
          UpdateIdle(time);
          break;
        case ButtonState.TransitioningToPressed:
          UpdateTransitionToPressed(time, transitionPosition);
          break;
        case ButtonState.Pressed:
          UpdatePressed(time);
          break;
        case ButtonState.TransitioningToIdle:
          UpdateTransitionToIdle(time, transitionPosition);
          break;
      }
    }
    protected abstract void UpdateIdle(GameTime time);

    protected abstract void UpdatePressed(GameTime time);

    protected abstract void UpdateTransitionToPressed(GameTime time, float position);

    protected abstract void UpdateTransitionToIdle(GameTime time, float position);

    #region Interface
    /// <summary>
    /// The plain IControl update always throws; callers must use the overload that takes the state
    /// and progress.
    /// </summary>
    public void Update(GameTime time)
    {
      throw new NotSupportedException("Use the other overload");
    }


    public void Draw(GameTime time)
    {
      _graphics.Draw(time);
    }

    public void HandleInput(InputState input)
    {
      _graphics.HandleInput(input);
    }

    public float Alpha
    {
      get { return _graphics.Alpha; }
      set { _graphics.Alpha = value; }
    }

    public Vector2 Size
    {
      get { return _graphics.Size; }
    }

    public Vector2 Position
    {
      get { return _graphics.Position; }
      set { _graphics.Position = value; }
    }

    #endregion


    /// <summary>
    /// Subclasses restore their resting look here; the button calls it from its own Reset.
    /// </summary>
    public abstract void Reset();

    public Vector2 Origin
    {
      get
      {
        return _graphics.Origin;
      }
      set
      {
        _graphics.Origin = value;
      }
    }

    public Color Color
    {
      get
      {
        return _graphics.Color;
      }
      set
      {
        _graphics.Color = value;
      }
    }

    public Vector2 Scale
    {
      get
      {
        return _graphics.Scale;
      }
      set
      {
        _graphics.Scale = value;
      }
    }
  }
}
