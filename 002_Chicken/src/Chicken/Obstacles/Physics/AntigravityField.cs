/*
 * Slows the chicken once each time it enters a rotated rectangle. Speeds of 10 or more drop to a
 * quarter; slower speeds lose a flat 7.5, down to zero, and the direction is kept. The chicken
 * must leave the area before it can be slowed again. The area reaches 190 visual units forward and
 * 75 to each side of the field's position, following its rotation and turned half a circle when
 * the placement is inverted. Subclasses supply the motion path and texture for the animated clip.
 */
using System;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Obstacles.Common;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Environment;

namespace Chicken.Obstacles.Physics
{
    class AntigravityField : InLevelObstacle
    {
        GameComponents _components = GameComponents.Instance;
        const float SpeedDownFactor = 0.75f;
        const float MinSpeed = 10.0f;

        /// <summary>
        /// Makes the slowdown happen once per entry rather than on every frame the chicken spends
        /// inside.
        /// </summary>
        bool _enteredField;
        ContainmentArea _containment;

        protected virtual string MotionPath { get { return "Motions\\OCEC\\anti_grav"; } }
        protected virtual string TextureName { get { return "antigrav_circle"; } }

        public override void Init()
        {
            SetupAsAnimatedClip(MotionPath, TextureName);
            CreateContainment();
        }

        void CreateContainment()
        {
            // Create containment rectangle, rotating it to align with the gravity field
            Vector2 center = FirstAresWorldPosition.WorldToVisual();
            // The corners lie in local space before rotation: the near edge is at x 0 and the far
            // edge at x 190, each spanning y from -75 to 75.
            Vector2 relative1 = RotatedVector(new Vector2(0, -75)) + center;
            Vector2 relative2 = RotatedVector(new Vector2(190, -75)) + center;
            Vector2 relative3 = RotatedVector(new Vector2(190, 75)) + center;
            Vector2 relative4 = RotatedVector(new Vector2(0, 75)) + center;

            _containment = new ContainmentArea(relative1, relative2, relative3, relative4);
        }

        Vector2 RotatedVector(Vector2 v)
        {
            return Vector2.Transform(v, Matrix.CreateRotationZ(FirstAresIsInverse ? FirstAresRotation + MathHelper.Pi : FirstAresRotation));
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            LookForChicken();
        }

        void LookForChicken()
        {
            Vector2 testSubjectPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
            if (!_enteredField)
            {
                if (_containment.IsPlayerContained(testSubjectPos))
                {
                    AffectChicken();
                    _enteredField = true;
                }
            }
            else
            {
                if (!_containment.IsPlayerContained(testSubjectPos))
                {
                    _enteredField = false;
                }
            }
        }

        void AffectChicken()
        {
            // Reduce the velocity by a percentage
            Body chickenBody = _components.GameplayScreen.TestSubject.Snowman.Body;
            Vector2 velocity = chickenBody.GetLinearVelocity();
            float speedMagnitude = velocity.Length();
            // Normalizing only a moving velocity avoids normalizing a zero vector; a stopped
            // chicken keeps zero velocity.
            if (speedMagnitude > 0)
                velocity.Normalize();

            // For example, speed 20 loses 15 and keeps 5; speed 8 loses 7.5 and keeps 0.5; speed 5
            // is clamped to 0.
            float speedOutWithTheOld = Math.Max(speedMagnitude, MinSpeed) * SpeedDownFactor;
            speedMagnitude = Math.Max(0, speedMagnitude - speedOutWithTheOld);

            chickenBody.SetLinearVelocity(velocity * speedMagnitude);
        }
    }
}
