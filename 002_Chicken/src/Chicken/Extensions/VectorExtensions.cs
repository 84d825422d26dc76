/*
 * Vector helpers for screen visibility tests, conversion between visual and world scale,
 * perpendiculars, angles and a cubic Bezier curve. The screen tests subtract the gameplay camera
 * position before checking the environment's screen rectangle.
 */
using System;
using Box2D.XNA;

using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.Extensions
{
	public static class VectorExtensions
	{

		public static bool IsOnScreen(this Vector2 visualPos)
		{ return visualPos.IsOnScreen((Camera)GameComponents.Instance.GameplayScreen.Camera); }

		public static bool IsOnScreen(this Vector2 visualPos, Camera camera, int slack = 0)
		{
			// Truncating to a Point drops fractions, so 10.9 counts as 10.
			Point visualCamPos = (visualPos - camera.Position.ToVector2()).ToPoint();
			Rectangle screen = Chicken.Environment.EnvironmentLevel.ScreenRectangle.WithSlack(slack);

			return screen.Contains(visualCamPos);
		}


		public static Rectangle WithSlack(this Rectangle rectangle, int slack)
		{
			if (slack == 0)
				return rectangle;

			// Grows the rectangle by slack on every side; (0, 0, 100, 50) with slack 10 becomes
			// (-10, -10, 120, 70).
			return new Rectangle(rectangle.X - slack, rectangle.Y - slack, rectangle.Width + 2 * slack, rectangle.Height + 2 * slack);
		} 


		public static Vector2 Integerize(this Vector2 v)
		{ return new Vector2((int)v.X, (int)v.Y); }


		public static Vector2 FlipOnX(this Vector2 v)
		{ return new Vector2(-v.X, v.Y); }


		
		public static float RatioOfHeightProjectionToLength(this Vector2 v, float height)
		{
			// Scales v so its Y equals height, which makes the ratio |height / v.Y|. For v = (3,
			// 4) and height 8, width is 6, the projected length is 10, and the ratio is 2. A zero
			// Y gives a non-finite result.
			float width = v.X * height / v.Y;
			float ratio = (float)Math.Sqrt(width * width + height * height) / v.Length();

			return ratio;
		}


		public static Vector2 PerpendicularClockwise(this Vector2 v)
		{ return new Vector2(-v.Y, v.X); }


		public static Vector2 PerpendicularCounterClockwise(this Vector2 v)
		{ return new Vector2(v.Y, -v.X); }


		public static float GetAngle(this Vector2 v1, Vector2 v2)
		{
			Vector2 refVect = new Vector2(0, -1);
			var temp = new Vector2(v2.X - v1.X, v2.Y - v1.Y); ;

			var det = refVect.X * temp.Y - refVect.Y * temp.X;
			// Measures the angle of v2 - v1 from (0, -1) using the cross and dot products, then
			// shifts it by -pi, so results lie in (-2pi, 0]. A difference of (1, 0) gives -pi/2,
			// and (0, -1) gives -pi.
			float angle = (float)(Math.Atan2(det, Vector2.Dot(refVect, temp)));
			angle -= MathHelper.ToRadians(180);

			return angle;
		}


		public static Vector2 PerpendicularUp(this Vector2 v)
		{
			// Either branch yields a Y of -|X|, so the result never has positive Y; (2, 5) gives
			// (5, -2).
			if (v.X > 0)
				return v.PerpendicularCounterClockwise();

			return v.PerpendicularClockwise();
		}


		public static Vector2 Unit(this Vector2 v)
		{
			// A zero vector is returned as is, since normalizing it would divide by zero.
			if (v.Length() > 0)
				v.Normalize();

			return v;
		}


		public static Vector2 VisualToWorld(this Vector2 v)
		{
			// Multiplying by 0.03 here and dividing by it in WorldToVisual are inverses; 100
			// visual units become 3 world units.
			return new Vector2((v.X * 0.03f), v.Y * 0.03f);
		}


		public static Vector2 WorldToVisual(this Vector2 v)
		{
			return new Vector2((v.X / 0.03f), v.Y / 0.03f);
		}


		public static Vector2 FromFallie(this Vector2 v)
		{
			return v - GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body.Position;
		}


		public static Vector3 ToVector3(this Vector2 v)
		{
			return new Vector3(v.X, v.Y, 0);
		}


		public static Vector2 ToVector2(this Vector3 v)
		{
			return new Vector2(v.X, v.Y);
		}


		public static bool Between(this Vector3 v, Vector3 topLeft, Vector3 bottomRight)
		{
			return v.X >= topLeft.X && v.Y >= topLeft.Y && v.Z >= topLeft.Z &&
				   v.X <= bottomRight.X && v.Y <= bottomRight.Y && v.Z <= bottomRight.Z;
		}

		public static Point ToPoint(this Vector2 v)
		{
			return new Point((int)v.X, (int)v.Y);
		}


		/// <summary>
		/// Applies cubic Bernstein weights to the four points; t = 0 returns v1 and t = 1 returns
		/// v4.
		/// </summary>
		public static Vector2 Bezier(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4, float t)
		{
			float tt = t * t;
			float ttt = t * tt;

			float u = 1 - t;
			float uu = u * u;
			float uuu = u * uu;

			return uuu * v1 +
				   3 * uu * t * v2 +
				   3 * u * tt * v3 +
				   ttt * v4;
		}
	}
}
