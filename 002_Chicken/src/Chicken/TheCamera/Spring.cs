/*
 * Damped spring that pulls Position toward TargetPosition; Update must be called each frame to
 * advance it.
 */
using Microsoft.Xna.Framework;

namespace Chicken.TheCamera
{
	public class Spring
	{
		const float Stiffness = 1800.0f;
		const float Damping = 600.0f;
		const float Mass = 50.0f;

		private Vector2 _targetPosition;
		private Vector2 _position;
		private Vector2 _velocity;
		
		public Vector2 TargetPosition
		{
			get { return _targetPosition; }
			set { _targetPosition = value; }
		}
		public Vector2 Position
		{
			get { return _position; }
			set { _position = value; }
		}
		public Vector2 Velocity
		{
			get { return _velocity; }
			set { _velocity = value; }
		}

		public void Reset()
		{
			_velocity = Vector2.Zero; 
		}

		public void Update(GameTime gameTime)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			Vector2 delta = _position - _targetPosition;
			// Force is -stiffness times delta minus damping times velocity; with 1800, 600 and
			// mass 50, damping equals 2 times the square root of stiffness times mass, so the
			// motion is critically damped.
			Vector2 denom = -Stiffness * delta - Damping * _velocity;
			Vector2 accelerationCameraSpring = denom / Mass;

			// Velocity is updated before position, so the step moves by the new velocity.
			_velocity += accelerationCameraSpring * elapsed;
			_position += _velocity * elapsed;
		}
	} 
}
