/*
 * Keeps the chicken clinging to a wall. After the NearWall check, each frame it steers toward the
 * touch with a 1.5 margin, presses the body against the wall and adjusts damping by speed. Leaving
 * restores the default damping that ApplyFriction may have replaced.
 */
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.HUD;
using Box2D.XNA;
using Chicken.Screens.Base;
using Chicken.Sounds;

namespace Chicken.States.NearWall
{
    public class Hanging : NearWall
    {
        /// <summary>
        /// Both branches return false, so this state never reports the frame as handled.
        /// </summary>
        public override bool Update(GameTime time)
        {
            if (!base.Update(time))
            {
                ApplyHorizontalMovement(time, 1.5f);
                ApplyStickyForce();
                ApplyFriction();

                return false;
            }
            return false;
        }

        public override void OnLeaveState(State next)
        {
            base.OnLeaveState(next);
            LeaveState();
        }

        /// <summary>
        /// Static so it can be called without a Hanging instance; resetting damping here keeps the
        /// hanging damping from carrying into the next state.
        /// </summary>
        public static void LeaveState()
        {
            GameplayScreen gameplay = GameComponents.Instance.GameplayScreen;
            Body body = gameplay.TestSubject.Snowman.Body;
            body.SetLinearDamping((float)gameplay.GameplayParameters.DefaultLinearDamping);
        }

        public override void OnEnterState(State prev)
        {
            base.OnEnterState(prev);
            EnterState();
        }

        public static void EnterState()
        {
            GameComponents.Instance.GameplayScreen.TestSubject.ChickenGraphics.StartNormalAnimation(EAnimationType.Hanging);
            GameComponents.Instance.Audio.States.PlaySound(StateSounds.HangingLoop, true, false);
        }
    }
}
