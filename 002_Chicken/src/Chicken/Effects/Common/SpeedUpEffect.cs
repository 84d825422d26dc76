/*
 * Instantly boosts the chicken's body along its current direction and attaches an afterburner clip
 * to it.
 */
namespace Chicken.Effects.Common
{
    using System;
    using Chicken.Motions;
    using Chicken.Screens.Gameplay;
    using Chicken.Sounds;
    using Microsoft.Xna.Framework;

    public class SpeedUpEffect : CollectibleEffect
    {
        public const float SPEEDUP_VALUE = 1.7f;

        public override EEffect Name
        {
            get { return EEffect.SpeedUp; }
        }

        public override TimeSpan Duration
        {
            get { return new TimeSpan(); }
        }

        public override bool IsInstant
        {
            get { return true; }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get { return GameplaySounds.SpeedUpBoost; }
        }

        public override void ApplyInstantEffect()
        {
            base.ApplyInstantEffect();
            var testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            var body = testSubject.Snowman.Body;
            Vector2 velocity = body.GetLinearVelocity();
            float oldLength = velocity.Length();

            // A near-zero velocity has no usable direction, so +Y is used in place of Normalize.
            if (oldLength < 0.01f)
            {
                velocity = Vector2.UnitY;
            }
            else
            {
                velocity.Normalize();
            }

            // The new speed is at least 12, times 1.7: 5 becomes 12 × 1.7 = 20.4, 20 becomes 34,
            // and a body at rest is sent along +Y at 20.4.
            body.SetLinearVelocity(System.Math.Max(12, oldLength) * SPEEDUP_VALUE * velocity);

            var r = GameComponents.Instance.GameplayScreen.AnimationsRenderer.AddActiveClip("afterburner", Vector2.Zero, false, SpriteSheet, "gas_cloud_black", false);
            GameComponents.Instance.GameplayScreen.AnimationsHelper.StickToSubject(r, new Vector2(), "afterburner");
        }
    }
}
