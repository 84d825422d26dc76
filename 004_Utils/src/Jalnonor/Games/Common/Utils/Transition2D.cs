/*
 * Moves a 2D point by running two float Transition1D objects, one per axis, with the same duration
 * and power. After each Update it combines their values into Value. The time, finish state and
 * total time are read from the X transition alone; this works because every method here applies
 * the same call to both axes.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
	public class Transition2D
	{
		Transition1D xValue;
		Transition1D yValue;

		/// <summary>
		/// Only Update writes this property. Until the first Update it stays the zero vector, even
		/// though the axis transitions start at the start point.
		/// </summary>
		public Vector2 Value { get; set; }

		public TimeSpan TotalTime
		{
			get
			{
				return xValue.TotalTime;
			}
		}

		public TimeSpan CurrentTime
		{
			get
			{
				return xValue.CurrentTime;
			}
			set
			{
				xValue.CurrentTime = value;
				yValue.CurrentTime = value;
			}
		}

		public Vector2 EndPos
		{
			get
			{
				return new Vector2(xValue.EndValue, yValue.EndValue);
			}
		}

		public Vector2 StartPos
		{
			get
			{
				return new Vector2(xValue.StartValue, yValue.StartValue);
			}
		}

		public bool IsFinished
		{
			get
			{
				return xValue.IsFinished;
			}
		}

		public Transition2D(Vector2 start, Vector2 end, TimeSpan tt, float pow)
		{
			SetNewParameters(start, end, tt, pow);
		}

		public Transition2D(Vector2 start, Vector2 end, TimeSpan tt)
			: this(start, end, tt, 1)
		{

		}

		public Transition2D(Vector2 start, Vector2 end)
			: this(start, end, TimeSpan.FromSeconds(1), 1)
		{

		}

		public void Update(GameTime gameTime)
		{
			xValue.Update(gameTime);
			yValue.Update(gameTime);
			Value = new Vector2(xValue.Value, yValue.Value);
		}

		public void Reinitialize()
		{
			xValue.Reinitialize();
			yValue.Reinitialize();
		}

        public void ReverseInPlace()
        {
            xValue.ReverseInPlace();
            yValue.ReverseInPlace();
        }

		public void Reverse()
		{
			xValue.Reverse();
            yValue.Reverse();
		}

		public void SetNewParameters(Vector2 start, Vector2 end, TimeSpan tt, float pow)
		{
			// Replaces both axis objects rather than reusing them, so the direction and time
			// restart from zero.
			xValue = new Transition1D(start.X, end.X, tt, pow);
			yValue = new Transition1D(start.Y, end.Y, tt, pow);
		}

		public void SetNewParameters(Vector2 start, Vector2 end, TimeSpan tt)
		{
			SetNewParameters(start, end, tt, 1);
		}

		public void SetNewParameters(Vector2 start, Vector2 end)
        {
            SetNewParameters(start, end, TimeSpan.FromSeconds(1), 1f);
        }
	}
}
