using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.UserControls.FancyButtons
{
  internal class ScalingGraphics : ButtonGraphics
  {
    #region Fields

    private float _maxScale;
    private Vector2 _initialScale;

    #endregion Fields

    #region Events

    public event ScalingGraphicsHandler ScaleChanged;

    #endregion Events

    #region Methods

    public ScalingGraphics(RenderElement2D renderElement, Vector2? origin = null, float maxScale = 0.1f)
      : base(renderElement)
    {
      _initialScale = renderElement.Scale;
      _maxScale = maxScale;
      renderElement.Origin = (origin ?? renderElement.UnscaledSize / 2);
    }

    protected override void UpdateIdle(GameTime time)
    {
    }

    protected override void UpdatePressed(GameTime time)
    {
    }

    protected override void UpdateTransitionToPressed(GameTime time, float position)
    {
      var scaleDiff = position * _maxScale;
      _graphics.Scale = _initialScale + new Vector2(scaleDiff);
      var sc = ScaleChanged;
      if (sc != null)
        sc(scaleDiff);
    }

    protected override void UpdateTransitionToIdle(GameTime time, float position)
    {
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
