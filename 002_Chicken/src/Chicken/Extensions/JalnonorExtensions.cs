/*
 * Sizing, scaling, mirroring and visibility helpers for rendered sprites and elements.
 */
using System;
using Microsoft.Xna.Framework;
using Chicken.Screens;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Extensions
{
	public static class JalnonorExtensions
	{
		public static Vector2 Size(this RenderElement2D elem)
		{
			// Without a source rectangle the texture size is scaled; with one, the rectangle's
			// size is returned without applying Scale.
			if (elem.SourceRect == null) {
				return new Vector2(elem.CurrentTexture.Width * elem.Scale.X, elem.CurrentTexture.Height * elem.Scale.Y);
			} else {
				return new Vector2(elem.SourceRect.Value.Width, elem.SourceRect.Value.Height);
			}
		}

		public static void SetSmallerSize(float newScale, params StaticSprite[] sprites)
		{
			foreach (var sprite in sprites)
			{
				sprite.Scale = new Vector2(newScale);
			}

		}

		public static void SetProperties(this StaticSprite sprite, Vector2 origin, float rotation, bool xInvert)
		{
			// Mirroring reflects the origin across the unscaled width and adds pi to the rotation,
			// so the flipped sprite pivots on the mirrored point.
			if (xInvert)
			{
				sprite.SpriteEffects = SpriteEffects.FlipHorizontally;
				sprite.Origin = new Vector2(sprite.UnscaledSize.X - origin.X, origin.Y);
				sprite.Rotation = (float)Math.PI + rotation;
			}

			else
			{
				sprite.Origin = origin;
				sprite.Rotation = rotation;
			}
		}


		public static bool IsContainedInScreen(this Vector2 pos)
		{
			Vector2 camPos = GameComponents.Instance.Camera.Position.ToVector2();
			// Only Y is tested, inclusively, within 800 units below the camera position; X is
			// ignored.
			return pos.Y >= camPos.Y && pos.Y <= camPos.Y + 800f;
		}
	}
}
