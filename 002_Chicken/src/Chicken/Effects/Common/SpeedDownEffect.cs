/*
 * Instantly slows the chicken's body along its current direction and attaches a parachute clip to
 * it.
 */
namespace Chicken.Effects.Common
{
    using System;
    using Chicken.Motions;
    using Chicken.Screens.Gameplay;
    using Chicken.Sounds;
    using Microsoft.Xna.Framework;

    internal class SpeedDownEffect : CollectibleEffect
    {
        private const float SpeedDownFactor = 0.75f;
        private const float MinSpeed = 5.0f;

        public override EEffect Name
        {
            get { return EEffect.SpeedDown; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.Zero; }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get { return GameplaySounds.ParachuteOpen; }
        }

        public override bool IsInstant
        {
            get { return true; }
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();
            var testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            var body = testSubject.Snowman.Body;
            Vector2 velocity = body.GetLinearVelocity();
            float oldLength = velocity.Length();

            // A near-zero velocity has no usable direction, so +Y is used, and Normalize is never
            // called on a zero vector.
            if (oldLength < 0.01f)
            {
                velocity = Vector2.UnitY;
            }
            else
            {
                velocity.Normalize();
            }

            // Speeds below 5 count as 5. The kept speed is the old speed minus 75% of that value,
            // floored at 0: 20 becomes 20 − 15 = 5, 4 becomes max(0, 4 − 3.75) = 0.25, and a body
            // at rest stays at 0.
            float currentSpeed = System.Math.Max(oldLength, MinSpeed);
            float newSpeed = currentSpeed * SpeedDownFactor;

            oldLength = System.Math.Max(0, oldLength - newSpeed);

            body.SetLinearVelocity(velocity * oldLength);

            var r = GameComponents.Instance.GameplayScreen.AnimationsRenderer.AddActiveClip("parachute", Vector2.Zero, false, SpriteSheet, "parachute", false);
            GameComponents.Instance.GameplayScreen.AnimationsHelper.StickToSubject(r, Vector2.Zero, "parachute");
        }
    }
}
