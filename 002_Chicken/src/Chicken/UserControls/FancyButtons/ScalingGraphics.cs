/*
 * Makes button graphics grow or shrink while pressed by adding one scale change to both axes of
 * the element's resting scale. While pressing, the change eases from StartScale to HoverScale.
 * While releasing, it eases from HoverScale back to zero. Each new value is reported through
 * ScaleChanged.
 */
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.UserControls.FancyButtons
{
  internal class ScalingGraphics : ButtonGraphics
  {
    #region Fields

    private float _maxScale;
    private float _startScale;
    private Vector2 _initialScale;

    #endregion Fields

    #region Events

    public event ScalingGraphicsHandler ScaleChanged;

    #endregion Events

    #region Methods

    /// <summary>
    /// Keeps the element's scale at construction as the resting scale. Unless an origin is given,
    /// it centres the origin on the unscaled size so the graphics scale about their middle. The
    /// downScale constructor passes its amount negated, so a downScale of 0.1 ends 0.1 below the
    /// resting scale.
    /// </summary>
    public ScalingGraphics(RenderElement2D renderElement, Vector2? origin = null, float maxScale = 0.1f)
      : base(renderElement)
    {
      _initialScale = renderElement.Scale;
      _maxScale = maxScale;
      renderElement.Origin = (origin ?? renderElement.UnscaledSize / 2);
    }

    /// <summary>
    /// Graphics that shrink by <paramref name="downScale"/> when pressed.
    /// </summary>
    public ScalingGraphics(RenderElement2D renderElement, float downScale, Vector2? origin = null)
      : this(renderElement, origin, -downScale)
    {
    }

    /// <summary>
    /// The scale change the graphics jump to as soon as a press starts (they grow from it to <see cref="HoverScale"/>).
    /// </summary>
    public float StartScale
    {
      get { return _startScale; }
      set { _startScale = value; }
    }

    /// <summary>
    /// The scale change the graphics reach while pressed.
    /// </summary>
    public float HoverScale
    {
      get { return _maxScale; }
      set { _maxScale = value; }
    }

    protected override void UpdateIdle(GameTime time)
    {
    }

    protected override void UpdatePressed(GameTime time)
    {
    }

    protected override void UpdateTransitionToPressed(GameTime time, float position)
    {
      // For example, StartScale 0, HoverScale 0.1 and position 0.5 give a change of 0.05, so a
      // resting scale of 1 becomes 1.05.
      var scaleDiff = _startScale + position * (_maxScale - _startScale);
      _graphics.Scale = _initialScale + new Vector2(scaleDiff);
      var sc = ScaleChanged;
      if (sc != null)
        sc(scaleDiff);
    }

    protected override void UpdateTransitionToIdle(GameTime time, float position)
    {
      // The release starts from HoverScale whatever StartScale is. Position 0.25 with HoverScale
      // 0.1 gives 0.075.
      var scaleDiff = _maxScale * (1 - position);
      _graphics.Scale = _initialScale + new Vector2(scaleDiff);
      var sc = ScaleChanged;
      if (sc != null)
        sc(scaleDiff);
    }

    public override void Reset()
    {
      _graphics.Scale = _initialScale;
    }

    #endregion Methods

    public delegate void ScalingGraphicsHandler(float diff);
  }
}
