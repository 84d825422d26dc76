/*
 * A base drawer with an empty DrawProgress and a bar height that defaults to zero. The shared
 * Empty instance is an ordinary no-op drawer.
 */
using Microsoft.Xna.Framework;

namespace Chicken.HUD
{
	public class ProgressDrawer
	{
		public static ProgressDrawer Empty;

		static ProgressDrawer()
		{
			Empty = new ProgressDrawer();
		}

		public virtual int ProgressBarHeight { get; set; }

		public virtual void DrawProgress(GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
		{
		}
	}
}
