using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Chicken.Extensions;

namespace Chicken.Textures
{
	/// <summary>
	/// A layer of the level's background: textures picked at random from a list, laid one under the other
	/// with a random distance between them, and scrolled with the camera. The layer follows a part of the
	/// camera's movement, so the more it follows, the slower it seems to pass (the farther it looks).
	/// </summary>
	public class ScrollableTexture
	{
		protected const int ScreenWidth = 480;
		protected const int ScreenHeight = 800;

		private class PlacedTexture
		{
			public StaticSprite Sprite;
			public Vector2 Position;
		}

		private readonly float _cameraFollowFactor;
		private readonly int _minDistance;
		private readonly int _maxDistance;
		private readonly Random _random = new Random();

		private List<StaticSprite> _sprites;
		private List<PlacedTexture> _placed = new List<PlacedTexture>();
		private float _nextY;
		private bool _started;

		/// <param name="cameraFollowFactor">part of the camera's movement the layer follows (0: none, 1: all of it)</param>
		/// <param name="minDistance">least vertical distance between two textures</param>
		/// <param name="maxDistance">greatest vertical distance between two textures (excluded)</param>
		public ScrollableTexture(float cameraFollowFactor, int minDistance, int maxDistance)
		{
			_cameraFollowFactor = cameraFollowFactor;
			_minDistance = minDistance;
			_maxDistance = maxDistance;
		}

		/// <summary>
		/// names needs at least one entry, since Update picks among these sprites.
		/// </summary>
		public void LoadContent(ISpriteSheet sheet, string[] names)
		{
			_sprites = new List<StaticSprite>();
			foreach (string name in names)
			{
				StaticSprite sprite = sheet.GetSprite(name);
				PrepareSprite(sprite);
				_sprites.Add(sprite);
			}
			Reset();
		}

		/// <summary>
		/// Sets up a texture of the layer once it is taken from the sprite sheet
		/// </summary>
		protected virtual void PrepareSprite(StaticSprite sprite)
		{
		}

		/// <summary>
		/// Where, across the screen, a texture is laid
		/// </summary>
		protected virtual float NewX(StaticSprite sprite)
		{
			// Random.Next excludes the upper bound; a texture at least as wide as the screen sits
			// at 0.
			int room = (int)(ScreenWidth - sprite.Size.X);
			return room > 0 ? _random.Next(0, room) : 0;
		}

		private Vector2 CameraPosition
		{
			get { return GameComponents.Instance.GameplayScreen.Camera.Position.ToVector2(); }
		}

		public void Update(GameTime gameTime)
		{
			// the screen's top, in the layer's own coordinates
			float top = CameraPosition.Y * (1 - _cameraFollowFactor);

			// Anchors the first texture at the screen's top, also after Reset.
			if (!_started)
			{
				_nextY = top;
				_started = true;
			}

			// Dropped once their bottom has scrolled above the screen.
			_placed.RemoveAll(p => p.Position.Y + p.Sprite.Size.Y < top);

			// Each step advances by height plus gap, so these must sum above zero for the loop to
			// end.
			while (_nextY < top + ScreenHeight)
			{
				StaticSprite sprite = _sprites[_random.Next(_sprites.Count)];
				_placed.Add(new PlacedTexture { Sprite = sprite, Position = new Vector2(NewX(sprite), _nextY) });
				// Random.Next throws if _minDistance > _maxDistance.
				_nextY += sprite.Size.Y + _random.Next(_minDistance, _maxDistance);
			}
		}

		public void Draw(GameTime gameTime, Color color)
		{
			// With factor 0.5 and camera y 1000, top is 500; a texture at layer y 500 is drawn at
			// 500 + 500 = 1000, the screen's top.
			Vector2 offset = CameraPosition * _cameraFollowFactor;
			foreach (PlacedTexture placed in _placed)
			{
				Renderer.DrawGraphics(placed.Sprite, placed.Position + offset, color);
			}
		}

		/// <summary>
		/// Forgets the laid textures; the next update lays them anew from where the camera is
		/// </summary>
		public void Reset()
		{
			_placed.Clear();
			_started = false;
		}
	}
}
