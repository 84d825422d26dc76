/*
 * Moves a kinematic, sensor-only circle body through the physics world so that it chases a moving
 * target. Each Update advances the body at constant speed along its current heading and nudges it
 * sideways toward the target. The resulting step becomes the new velocity, scaled up when the body
 * falls behind. The Velocity, WorldPosition and Rotation setters keep the body and its render
 * element in step.
 */
using Box2D.XNA;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments
{
    public class FreeFollower
    {
        Body _body;
        public Body Body { get { return _body; } }

        RenderElement2D _graphics;

        float _steeringVectorLength;
        float _velocityMagnitude;
        float _bodyRadius;

        /// <summary>
        /// The steering vector length is velocity × steeringToVelocity. The radius must be stored
        /// before CreateBody runs, and the body must exist before SetInitialVelocity.
        /// </summary>
        public FreeFollower(RenderElement2D graphics, float velocity, float steeringToVelocity, float radius)
        {
            _bodyRadius = radius;

            _velocityMagnitude = velocity;
            _steeringVectorLength = velocity * steeringToVelocity;
            _graphics = graphics;
            CreateBody();
            // Gives a non-zero heading (+Y) so that the first Update has a direction to steer
            // from.
            SetInitialVelocity();
        }

        void SetInitialVelocity()
        {
            _body.SetLinearVelocity(Vector2.UnitY * _velocityMagnitude);
        }

        void CreateBody()
        {
            GameplayScreen G = GameComponents.Instance.GameplayScreen;

            BodyDef bdef = new BodyDef();
            bdef.userData = "Scientist";
            bdef.fixedRotation = false;
            // Kinematic bodies are moved by code, not by forces. Together with the sensor fixture,
            // this means the follower overlaps other bodies without being pushed.
            bdef.type = BodyType.Kinematic;

            _body = G.World.CreateBody(bdef);
            
            CircleShape circle = new CircleShape();
            circle._radius = _bodyRadius;


            _body.CreateFixture(new FixtureDef()
            {
                shape = circle,
                isSensor = true
            });
        }

        /// <summary>
        /// Moves the body once per frame. The forward step is speed × dt along the current heading.
        /// The sideways nudge is the steering length × distance correction × dt. The new velocity
        /// points from the old position to the new one, and its magnitude is multiplied by the
        /// catch-up factor.
        /// </summary>
        public void Update(GameTime time, Vector2 targetPosition)
        {
            float elapsedSeconds = (float)time.ElapsedGameTime.TotalSeconds;

            _graphics.Update(time);

            Vector2 vel = Velocity;
            Vector2 direction = vel.Unit();

            Vector2 centerToTarget = targetPosition - WorldPosition;

            float distanceToTarget = centerToTarget.Length();

            float steeringMultiplier = _steeringVectorLength * SteeringDistanceCorrection(distanceToTarget) * elapsedSeconds;

            Vector2 right = (direction.PerpendicularClockwise()) * steeringMultiplier;
            Vector2 left = (direction.PerpendicularCounterClockwise()) * steeringMultiplier;

            Vector2 newPos = (WorldPosition + direction * _velocityMagnitude * elapsedSeconds);

            // A positive dot product means the target lies on the clockwise side of the heading,
            // so the body turns that way. A dot of 0 (target straight ahead or behind) falls to
            // the left branch.
            float dot = Vector2.Dot(centerToTarget, right);

            if (dot > 0)
            {
                newPos += right;
            }
            else
            {
                newPos += left;
            }

            // Assigning Velocity also updates the rotation. The position is set from newPos, which
            // was computed from the old position.
            Velocity = (newPos - WorldPosition).Unit() * _velocityMagnitude * CatchUpMultiplier(distanceToTarget);
            WorldPosition = newPos;
        }

        private void UpdateRotationFromVelocity()
        {
            // Measures the angle against |X| and then mirrors it for leftward motion. For example,
            // velocity (-1, 0) gives atan2(0, 1) = 0, which becomes π.
            float newRotation = (float)System.Math.Atan2(Velocity.Y, System.Math.Abs(Velocity.X));

            if (Velocity.X < 0)
            {
                newRotation = MathHelper.Pi - newRotation;
            }

            Rotation = newRotation;
        }

        /// <summary>
        /// Beyond 10 units the sideways nudge is five times stronger, so a distant target is turned
        /// toward faster.
        /// </summary>
        private float SteeringDistanceCorrection(float distance)
        {
            if (distance > 10)
                return 5f;
            return 1;
        }

        /// <summary>
        /// Continuous at 10, where both branches give 2. Distance 5 gives 1.5. Distance 25 gives 15
        /// / 1.5 + 1 = 11, so the speed rises steeply once the follower lags.
        /// </summary>
        private float CatchUpMultiplier(float distance)
        {
            if (distance > 10)
                return (distance - 10) / 1.5f + 1;
            return distance / 10 + 1;
        }

        public void Draw(GameTime time)
        {
            _graphics.Draw(time);
        }

        private Vector2 Velocity
        {
            get
            {
                return _body.GetLinearVelocity();
            }

            set
            {
                _body.SetLinearVelocity(value);
                UpdateRotationFromVelocity();
            }
        }

        /// <summary>
        /// Setting a direction keeps the fixed speed and only changes the heading.
        /// </summary>
        public Vector2 Direction
        {
            get
            {
                return Velocity.Unit();
            }

            set
            {
                Velocity = value.Unit() * _velocityMagnitude;
            }
        }

        public Vector2 WorldPosition
        {
            get
            {
                return _body.Position;
            }

            set
            {
                _body.Position = value;

                // The render element is positioned in visual coordinates converted from the world
                // position.
                _graphics.Position = value.WorldToVisual();
            }
        }

        private float Rotation
        {
            set
            {
                _body.Rotation = value;
                _graphics.Rotation = value;
            }
        }
    }
}
