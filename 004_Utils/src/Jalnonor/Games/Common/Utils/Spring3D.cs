#region Using Statements

using Microsoft.Xna.Framework;

#endregion

namespace Jalnonor.Games.Common.Utils
{
	/// <summary>
	/// Same integration as Spring, per component. The velocity cannot be read or reset from
	/// outside, so jumping Value keeps the old motion. As a struct, Update on a copy does not
	/// change the original.
	/// </summary>
	public struct Spring3D
	{
		Vector3 velocity;

		public Vector3 Value;
		public Vector3 TargetValue;
		public float Stiffness;
		public float Damping;
		public float Mass;
		
		/// <summary>
		/// Creates the 3D spring with specified properties
		/// </summary>
		/// <param name="mass">The mass of the spring</param>
		/// <param name="damping">The damping of the spring</param>
		/// <param name="stiffness">The stiffness of the spring</param>
		/// <param name="initialValue">The initial spring value. </param>
		public Spring3D(float mass,
						float damping,
						float stiffness,
						Vector3 initialValue)
		{
			Mass = mass;
			Damping = damping;
			Stiffness = stiffness;
			velocity = Vector3.Zero;
			Value = TargetValue = initialValue;
		}

		public Spring3D(float mass,
						float damping,
						float stiffness)
			: this(mass, damping, stiffness, Vector3.Zero)
		{}

		/// <summary>
		/// Updates the spring value based on elapsed frame time.
		/// </summary>
		/// <param name="elapsedSeconds">The elapsed time since last call to this function</param>
		public void Update(float elapsedSeconds)
		{
			Vector3 SpringDistance = Value - TargetValue;
			Vector3 SpringAcceleration = -Stiffness * SpringDistance - Damping * velocity;
			Vector3 SpringForce = SpringAcceleration / Mass;

			// Value uses the velocity just updated, matching Spring and Spring2D.
			velocity += SpringForce * elapsedSeconds;
			Value += velocity * elapsedSeconds;
		}
	}
}
