#region Using Statements


#endregion

namespace Jalnonor.Games.Common.Utils
{
	/// <summary>
	/// With the defaults (mass 1, stiffness 100, damping 10) the spring is underdamped, since
	/// critical damping is 2*sqrt(100*1) = 20. Value overshoots the target before settling.
	/// </summary>
	public struct Spring
	{
		public float Velocity;
		public float Value;
		public float TargetValue;
		public float Stiffness;
		public float Damping;
		public float Mass;

		/// <summary>
		/// Creates the spring with specified properties
		/// </summary>
		/// <param name="mass">The mass of the spring. Default is 1</param>
		/// <param name="damping">The damping of the spring. Default is 10</param>
		/// <param name="stiffness">The stiffness of the spring. Default is 100.</param>
		/// <param name="initialValue">The initial spring value. Default is 0</param>
		public Spring(float mass = 1,
					  float damping = 10,
					  float stiffness = 100,
					  float initialValue = 0)
		{
			Mass = mass;
			Damping = damping;
			Stiffness = stiffness;
			Velocity = 0f;
			// Value equals TargetValue, so the spring is at rest and Update changes nothing until
			// the target moves.
			Value = TargetValue = initialValue;
		}
		
		/// <summary>
		/// Sets the value and the target of the spring.
		/// This also sets the spring velocity to 0
		/// </summary>
		/// <param name="value">The new initial value</param>
		/// <param name="target">The new target value</param>
		public void SetValueAndTarget(float value, float target)
		{
			Value = value;
			TargetValue = target;
			Velocity = 0;
		}

		/// <summary>
		/// Updates the spring value based on elapsed frame time.
		/// </summary>
		/// <param name="elapsedSeconds">The elapsed time since last call to this function</param>
		public void Update(float elapsedSeconds)
		{
			float SpringDistance = Value - TargetValue;
			float SpringAcceleration = -Stiffness * SpringDistance - Damping * Velocity;
			// SpringAcceleration holds the force -Stiffness*distance - Damping*Velocity; dividing
			// by Mass, which must be nonzero, gives the acceleration.
			float SpringForce = SpringAcceleration / Mass;

			// Velocity is updated first and Value uses the new velocity. For example, Value 1,
			// target 0 and dt 0.01 give Velocity -1 and Value 0.99.
			Velocity += SpringForce * elapsedSeconds;
			Value += Velocity * elapsedSeconds;
		}
	}
}
