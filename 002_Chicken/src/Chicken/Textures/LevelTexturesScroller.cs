/*
 * Keeps three scrolling texture layers, a background layer plus mid and first layers chosen by the
 * current laboratory. It loads them from one sprite sheet and forwards Update, Draw and Reset to
 * each. LoadContent must run before any other call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Textures
{
	public class LevelTexturesScroller
	{
		private ScrollableTexture _last;
		private ScrollableTexture _mid;
		private ScrollableTexture _first;
		
		public void LoadContent(ISpriteSheet sheet)
		{
			_last = new BackgroundScrollableTexture(0.8f, 0, 1);
			_mid = new ScrollableTexture(0.6f, 400, 600);
			_first = new ScrollableTexture(0.4f, 300, 500);
			
			_last.LoadContent(sheet, new string[]{ "backgroundLayer" });
			_mid.LoadContent(sheet, TexturesData.GetMidLayers());
			_first.LoadContent(sheet, TexturesData.GetFirstLayers());
		}
		
		public void Update (GameTime gameTime)
		{
			_last.Update(gameTime);
			_mid.Update(gameTime);
			_first.Update(gameTime);
		}
		
		/// <summary>
		/// Drawn back to front, so each later layer covers the ones before it.
		/// </summary>
		public void Draw(GameTime gameTime, Color color)
		{
			_last.Draw(gameTime, color);
			_mid.Draw(gameTime, color);
			_first.Draw(gameTime, color);
		}
		
		public void Reset()
		{
			_last.Reset();
			_mid.Reset();
			_first.Reset();
		}
		
	}
}
