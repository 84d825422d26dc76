/*
 * Slows the chicken's fall while a touch is held in the air. Entering the state starts the
 * decelerate animation and a looping sound. Each update first lets the InAir base handle the
 * frame, then switches to NeutralFalling once the touch ends. Otherwise it pushes the body upward
 * by an amount scaled by frame time.
 */
using Box2D.XNA;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.States.NearWall;
using Chicken.Extensions;
using Chicken.HUD;
using Chicken.Screens.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.States.InAir
{
    /// <summary>
    /// State entered when input is detected, and chicken is in the air
    /// </summary>
    public class Decelerating : InAir
    {
        private GameComponents _components = GameComponents.Instance;
        public override void OnEnterState(State prev)
        {
            base.OnEnterState(prev);
            EnterDecelerating(prev);
        }

        /// <summary>
        /// Static so it can be called without a Decelerating instance.
        /// </summary>
        public static void EnterDecelerating(State prev)
        {
            GameplayScreen game = GameComponents.Instance.GameplayScreen;
            TestSubject ts = game.TestSubject;
            ts.ChickenGraphics.StartNormalAnimation(EAnimationType.Decelerate);
            GameComponents.Instance.Audio.States.PlaySound(StateSounds.DeceleratingLoop, true, false);
        }

        public override bool Update(GameTime time)
        {
            GameplayScreen game = _components.GameplayScreen;
            // A true result from the base means it already handled the frame, so this state does
            // nothing more.
            if (!base.Update(time))
            {
                TestSubject ts = game.TestSubject;
                // The result of EnterState is passed straight back to the caller.
                if (!game.FallingHud.IsTouchingScreen)
                    return ts.EnterState(EStateType.NeutralFalling);

                ApplyDeceleration(time, ts);
            }
            return false;
        }

        /// <summary>
        /// Velocity change per second of game time, chosen by ApplyDeceleration depending on fall
        /// speed.
        /// </summary>
        private const float DecelerateAccelerationBig = 35;
        private const float DecelerateAccelerationSmall = 26.6f;
        private const float MinDeceleratingVelocity = 1.5f;

        public static void ApplyDeceleration(GameTime time, TestSubject ts)
        {
            Vector2 current = ts.Snowman.Body.GetLinearVelocity();
            // Positive Y is the falling direction; at 1.5 or below nothing is applied.
            if (current.Y > MinDeceleratingVelocity)
            {
                // For example, with Y = 3 and a frame of 0.016 s, the push is 35 × 0.016 ≈ 0.56.
                // With Y = 1.8 it is 26.6 × 0.016 ≈ 0.43, and with Y = 1.2 there is none.
                bool high = current.Y > 2;
                float multi = high ? DecelerateAccelerationBig : DecelerateAccelerationSmall;
                ts.Snowman.Body.ApplyVelocity(new Vector2(0, -multi * (float)time.ElapsedGameTime.TotalSeconds));
            }
        }
    }
}
