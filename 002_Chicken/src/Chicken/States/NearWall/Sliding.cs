/*
 * Covers the chicken sliding along a wall. Entering the state starts the slide animation, can
 * cancel upward speed, sets sliding damping and starts a sound loop. Unlike Hanging, each update
 * only steers toward the touch, with no sticky force or speed check. Leaving restores the default
 * damping.
 */
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.HUD;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Screens.Base;
using Chicken.Sounds;

namespace Chicken.States.NearWall
{
    public class Sliding : NearWall
    {
        public override bool Update(GameTime time)
        {
            if (!base.Update(time))
            {
                // Both branches return false, so the state never reports the frame as handled.
                ApplyHorizontalMovement(time, 1.5f);
                return false;
            }
            return false;
        }

        public override void OnEnterState(State prev)
        {
            base.OnEnterState(prev);
            EnterState();
        }

        public static void EnterState()
        {
            GameplayScreen game = GameComponents.Instance.GameplayScreen;
            game.TestSubject.ChickenGraphics.StartNormalAnimation(EAnimationType.Sliding);
            Snowman s = game.TestSubject.Snowman;
            Body body = s.Body;
            // When enabled, negative Y, the upward direction, is clamped to zero while X is kept;
            // for example (2, −3) becomes (2, 0) and (2, 4) is unchanged.
            if ((bool)game.GameplayParameters.SlidingDrainsVelocity)
            {
                Vector2 nerfed = body.GetLinearVelocity();
                nerfed.Y = nerfed.Y < 0 ? 0 : nerfed.Y;
                body.SetLinearVelocity(nerfed);
            }
            // This damping stays on the body until LeaveState restores the default.
            body.SetLinearDamping((float)game.GameplayParameters.SlidingLinearDamping);
            GameComponents.Instance.Audio.States.PlaySound(StateSounds.SlidingLoop, true, false);
        }

        public override void OnLeaveState(State next)
        {
            base.OnLeaveState(next);
            LeaveState();
        }

        public static void LeaveState()
        {
            GameplayScreen game = GameComponents.Instance.GameplayScreen;
            game.TestSubject.Snowman.Body.SetLinearDamping((float)game.GameplayParameters.DefaultLinearDamping);
        }
    }
}
