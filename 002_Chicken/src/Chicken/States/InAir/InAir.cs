/*
 * Common base for airborne states. Each update first checks for wall contact, then steers the
 * chicken horizontally and switches to decelerating while the falling HUD is being touched.
 */
using Chicken.Extensions;
using Chicken.HUD;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.States.InAir
{
    public abstract class InAir : State
    {
        #region Overrides

        public override bool Update(GameTime time)
        {
            // A wall hit that changed state ends this update with true, so no in-air steering is
            // applied afterwards.
            bool cancel = HandleWallCollision(time);

            if (cancel)
                return true;

            return HandleInAirMovement(time);
        }

        #endregion

        protected bool HandleInAirMovement(GameTime time)
        {
            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            ApplyHorizontalAirSpeed(time);

            FallingHud fallingHud = GameComponents.Instance.GameplayScreen.FallingHud;

            // Because of short-circuit evaluation, EnterState runs only while the screen is
            // touched; the result reports whether the state changed.
            return fallingHud.IsTouchingScreen && testSubject.EnterState(EStateType.Decelerating);
        }


        public override void OnEnterState(State prev)
        {
            base.OnEnterState(prev);
            // Every airborne state starts with the chicken graphics unrotated.
            GameComponents.Instance.GameplayScreen.TestSubject.ChickenGraphicsRotation = 0;
        }


        public override void OnLeaveState(State next)
        {
            base.OnLeaveState(next);

            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            // Whatever the next state is, the body leaves any airborne state with the default
            // damping from the gameplay parameters.
            gameplayScreen.TestSubject.Snowman.Body.SetLinearDamping((float)gameplayScreen.GameplayParameters.DefaultLinearDamping);
        }

    }
}
