/*
 * Airborne state in which the chicken's body is pushed sideways by a physics force, instead of
 * having its velocity set. The force is proportional to the falling HUD's horizontal position and
 * is applied on each update. Subclasses change only the force scale.
 */
using Box2D.XNA;
using Chicken.Environment;
using Chicken.HUD;
using Chicken.Player;
using Chicken.States.InAir;
using Microsoft.Xna.Framework;

namespace Chicken.States.Special
{
    class Frozen : State
    {
        #region Properties

        /// <summary>
        /// Scales the HUD position into a force; with a PositionX of 0.5, the push is 80 here and
        /// 250 in Bunkered.
        /// </summary>
        protected virtual float CubeMoveForce
        {
            get
            {
                return 160;
            }
        }

        #endregion

        #region Overrides of State

        public override void OnEnterState(State prev)
        {
            base.OnEnterState(prev);
            Accelerating.TransitionToAcceleratingAnimation(prev);
        }

        public override bool Update(GameTime time)
        {
            GameComponents components = GameComponents.Instance;
            FallingHud fallingHud = components.GameplayScreen.FallingHud;
            TestSubject testSubject = components.GameplayScreen.TestSubject;
            Body snomanBody = testSubject.Snowman.Body;
            InLevelBlock level = components.GameplayScreen.EnvironmentLevel.LastWallHit;

            // The push is applied when the body touches nothing, when no wall has been hit yet, or
            // when PositionX has the sign that the last wall's IsInverted flag allows.
            if (snomanBody.GetContactList() == null || level == null || (level.IsInverted && fallingHud.PositionX < 0) || (!level.IsInverted && fallingHud.PositionX > 0))
                snomanBody.ApplyForce(Vector2.UnitX * fallingHud.PositionX * CubeMoveForce, snomanBody.Position);

            // Always false: this state never hands off on its own.
            return false;
        }

        #endregion
    }
}
