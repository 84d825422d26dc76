#region Using Statements

using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
	/// <summary>
	/// Same integration as Spring, applied to each component. Velocity is private and never reset,
	/// so assigning Value or TargetValue keeps the current motion. Being a struct, calling Update
	/// on a copy leaves the original unchanged.
	/// </summary>
	public struct Spring2D
	{
		Vector2 _velocity;

		public Vector2 Value;
		public Vector2 TargetValue;
		public float Stiffness;
		public float Damping;
		public float Mass;

		/// <summary>
		/// Creates the 2D spring with specified properties
		/// </summary>
		/// <param name="mass">The mass of the spring</param>
		/// <param name="damping">The damping of the spring</param>
		/// <param name="stiffness">The stiffness of the spring</param>
		/// <param name="initialValue">The initial spring value. </param>
		public Spring2D(float mass,
						float damping,
						float stiffness,
						Vector2 initialValue)
		{
			Mass = mass;
			Damping = damping;
			Stiffness = stiffness;
			_velocity = Vector2.Zero;
			Value = TargetValue = initialValue;
		}

		public Spring2D(float mass,
						float damping,
						float stiffness)
			: this(mass, damping, stiffness, Vector2.Zero)
		{ }

		/// <summary>
		/// Updates the spring value based on elapsed frame time.
		/// </summary>
		/// <param name="elapsedSeconds">The elapsed time since last call to this function</param>
		public void Update(float elapsedSeconds)
		{
			Vector2 SpringDistance = Value - TargetValue;
			Vector2 SpringAcceleration = -Stiffness * SpringDistance - Damping * _velocity;
			Vector2 SpringForce = SpringAcceleration / Mass;

			// Velocity must change before Value, which moves with the new velocity.
			_velocity += SpringForce * elapsedSeconds;
			Value += _velocity * elapsedSeconds;
		}
	}
}
