/*
 * Draws a counter centred over the indicator, with a "%" sign after it and an optional icon before
 * it. UpdateCount replaces the counter's text and restarts its transitions.
 */
using Chicken.HUD;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.ProgressDrawers
{
	class PercentileProgressDrawer : ProgressDrawer
	{
		private const string Percentile = "%";
		public StaticSprite Icon { get; set; }

		private FosufidSpriteFont _counter;

		public PercentileProgressDrawer()
			: base()
		{
			ProgressBarHeight = 50;
			_counter = new FosufidSpriteFont(EFont.HashuFontLarger, Color.White, "0", true, Vector2.Zero, 1f, 1.3f, 1f, 1f, 0.3f, 1f);
		}

		public override void DrawProgress(GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
		{
			_counter.Update(gameTime);
			// The centre is half the indicator width across and half the bar height down. With the
			// height of 50 set in the constructor, that is 25 pixels below the origin.
			Vector2 position = origin + new Vector2(indicatorSize.X / 2, ProgressBarHeight / 2);
			_counter.Position = position;
			_counter.Draw(gameTime);

			// The "%" sits one counter width to the right and half a counter height up, drawn in
			// the counter's font and colour.
			Renderer.DefaultSpriteBatch.DrawString(_counter.Font, Percentile,
				position + new Vector2(_counter.Size.X, -_counter.Size.Y / 2),
				_counter.Color);

			if (Icon != null)
			{
				// The icon is centred 20 pixels plus the counter width to the left of the centre
				// and 3 pixels up.
				Icon.Position = position - new Vector2(_counter.Size.X + 20, 3);
				Icon.Origin = Icon.UnscaledSize/2;
				Renderer.DrawGraphics(Icon);
			}
		}

		public void UpdateCount(float percentage)
		{
			_counter.SetNewText(percentage.ToString(), 480);
			_counter.ReinitializeTransitions();
		}
	}
}
