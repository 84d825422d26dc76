using Chicken.Extensions;
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace Chicken.Obstacles.Hatchery
{
	/// <summary>
	/// Fan whose triangle slows the player, and whose sensor body kills on contact.
	/// </summary>
	public class FanInTheAir : InLevelObstacle
	{
		#region Fields

		private ContainmentTriangle _triangle;
		private GameComponents _components = GameComponents.Instance;
		#endregion

		#region Methods

		/// <summary>
		/// Initialize all the required items.
		/// </summary>
		public override void Init()
		{
			//Add the blades, then the hitbox
			BgRenderElements.Add(GetAnimatedSpriteForAres(
				Factory.SpriteSheet, FirstAres, 3, 1, 3, 32, Vector2.Zero));
			Bodies.Add(GetStaticSensorBodyForAres(FirstAres));
			// The triangle is a containment area for the player that will cause him to slow down in it
			_triangle = new ContainmentTriangle(FirstAresWorldPosition.WorldToVisual(), 300);
		}

		/// <summary>
		/// The update method
		/// </summary>
		/// <param name="time">The GameTime of the update</param>
		public override void Update(GameTime time)
		{
			base.Update(time);

			var blowerPos = FirstAresWorldPosition;
			var playerPos = _components.GameplayScreen.TestSubject.Position;
			// Compute the velocity of the player only if he is inside the triangle
			if (PlayerIsDetected(blowerPos, playerPos))
			{
				var v = _components.GameplayScreen.TestSubject.Snowman.Body.GetLinearVelocity();
				// Velocity is scaled by 0.95 every update while detected. After 10 updates about
				// 60% remains (0.95^10 ≈ 0.60).
				_components.GameplayScreen.TestSubject.Snowman.Body.SetLinearVelocity(v * 0.95f);
			}
		}

		/// <summary>
		/// Determines whether the player is within the triangle of effect
		/// </summary>
		private bool PlayerIsDetected(Vector2 fanPos, Vector2 playerPos)
		{
			// The player must be in the triangle and have a world Y more than 1.5 below the fan's
			// Y.
			return _triangle.Contains(playerPos.WorldToVisual()) && playerPos.Y < fanPos.Y - 1.5f;
		}

		/// <summary>
		/// On contact, we want the player to die.
		/// </summary>
		/// <param name="c">The contact object</param>
		protected override void OnHit(Box2D.XNA.Contact c)
		{
			base.OnHit(c);
			// Any contact with the sensor body kills the chicken.
			KillChicken();
		}
		#endregion
	}
}
