/*
 * Moves a shark back and forth across the gap between the left and right wall blocks at its
 * height, bobbing up and down on a sine, and kills the chicken on contact. A one-dimensional
 * transition drives X and reverses at each end, flipping the sprite. Every update moves both the
 * sprite and the body to the combined position.
 */
#region

using System;
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles.Allocators;
using Chicken.Utils;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Chicken.Obstacles.Aquarium
{
	class Shark : DestructibleObstacle
	{
		const float Amplitude = 50;

		/// <summary>
		/// Vertical bob of amplitude 50 over a 4.5 s period.
		/// </summary>
		static readonly TimeSpan SinnerPeriod = TimeSpan.FromSeconds(4.5);

		protected TimeSpan TraversalPeriod = TimeSpan.FromSeconds(6);

		Sinner _sinner;
		Transition1D _transitionX;
		
		float _pathLength;
		float _originalY;
		
		protected virtual void SetupRenderElement()
		{
			SetupAsAnimatedSpriteIlo(2, 4, 8, 8, new Vector2(), 0);
		}

		public override void Init()
		{
			base.Init();

			SetupRenderElement();
			// Keeps the shark level whatever its placement rotation.
			Bodies[0].Rotation = 0;
			var renderElement = BgRenderElements[0];
			renderElement.Rotation = Bodies[0].Rotation;
			_sinner = new Sinner();
			_sinner.StartSinning(SinnerPeriod, Amplitude, 0);

			// Centering the origin lets the horizontal flip mirror the sprite in place.
			renderElement.Origin = renderElement.UnscaledSize / 2;
			_originalY = renderElement.Position.Y;

			var width = renderElement.Size.X;

			var worldCenter = Bodies[0].Position.WorldToVisual();
			float start, end;
			EnvironmentLevel.DistanceBetweenBlocks(worldCenter.Y, BlockModule.LeftBlocks, BlockModule.RightBlocks, out start, out end);
			var pathWidth = end - start;
			_pathLength = pathWidth + width;

			var leftX = (worldCenter.X - width/2);
			var rightX = leftX + _pathLength;

			float localPhase, from, to, xPos;
			// A phase of 0..0.5 starts the shark heading right, and 0.5..1 starts it heading left
			// and flipped; for example, 0.25 gives localPhase 0.5, midway between leftX and
			// rightX.
			if (InitialPhase <= .5)
			{
				localPhase = InitialPhase * 2;
				xPos = MathHelper.Lerp(leftX, rightX, localPhase);
				from = leftX;
				to = rightX;
			}
			else
			{
				localPhase = (InitialPhase - .5f) * 2;
				xPos = MathHelper.Lerp(rightX, leftX, localPhase);
				renderElement.SpriteEffects^= SpriteEffects.FlipHorizontally;
				from = rightX;
				to = leftX;
			}

			// Passes the share of TraversalPeriod that matches localPhase: 3 s at localPhase 0.5.
			var delay = TimeSpan.FromSeconds(MathHelper.Lerp(0, (float)TraversalPeriod.TotalSeconds, localPhase));
			_transitionX = new Transition1D(from, to, delay);
			_transitionX.Value = xPos;
		}

		protected override void OnHit(Contact c)
		{
			base.OnHit(c);

			KillChicken();
		}

		public override void Update(GameTime time)
		{
			base.Update(time);

			_sinner.Update(time);
			_transitionX.Update(time);

			var body = Bodies[0];

			var randomY = _originalY + _sinner.Value;
			// After the first leg, every leg lasts the full TraversalPeriod.
			if (_transitionX.IsFinished)
			{
				FlipShark();
				_transitionX.Reverse();
				_transitionX.TotalTime = TraversalPeriod;
			}
			var newX = _transitionX.Value;

			var newPos = new Vector2(newX, randomY);

			BgRenderElements[0].Position = newPos;
			body.Position = newPos.VisualToWorld();
		}

		private void FlipShark()
		{
			var renderElement = BgRenderElements[0];
			renderElement.SpriteEffects ^= SpriteEffects.FlipHorizontally;
		}
	}
}
