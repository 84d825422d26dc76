using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Textures
{
	/// <summary>
	/// The farthest layer: its texture is stretched to the screen's width and repeated down the level
	/// </summary>
	public class BackgroundScrollableTexture : ScrollableTexture
	{
		/// <summary>
		/// Scale and placement only differ from the base layer; distances and follow factor pass
		/// through unchanged.
		/// </summary>
		public BackgroundScrollableTexture(float cameraFollowFactor, int minDistance, int maxDistance)
			: base(cameraFollowFactor, minDistance, maxDistance)
		{
		}

		protected override void PrepareSprite(StaticSprite sprite)
		{
			base.PrepareSprite(sprite);
			// Uniform scale fitting the width, e.g. a 240-wide texture gets scale 2.
			sprite.Scale = new Vector2(ScreenWidth / sprite.UnscaledSize.X);
		}

		protected override float NewX(StaticSprite sprite)
		{
			// Stretched to the full width, so it always starts at the left edge.
			return 0;
		}
	}
}
