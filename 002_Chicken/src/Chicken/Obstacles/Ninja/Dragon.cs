/*
 * Shark variant that uses its own animated sprite, drawn flipped horizontally, and a four-second
 * TraversalPeriod.
 */
using Chicken.Obstacles.Aquarium;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Ninja
{
	class Dragon : Shark
	{
		protected override void SetupRenderElement()
		{
			SetupAsAnimatedSpriteIlo(4, 2, 8, 16, Vector2.Zero, 0, null, null, false);
			FirstBgRenderElement.SpriteEffects = SpriteEffects.FlipHorizontally;
		}

		public override void Init()
		{
			base.Init();
			// Assigned after base.Init, so this is the value in effect once Init returns.
			TraversalPeriod = System.TimeSpan.FromSeconds(4);
		}
	}
}
