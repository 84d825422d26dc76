/*
 * Covers the chicken falling in the air without input. Entering the state starts the default
 * animation and the neutral sound loop. After the InAir base has had its turn, it switches to
 * Accelerating once the fall speed passes SpeedLimit.
 */
using Chicken.HUD;
using Chicken.Player;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;

namespace Chicken.States.InAir
{
    /// <summary>
    /// Chicken is falling at a nice speed
    /// </summary>
    public class NeutralFalling : InAir
    {
        /// <summary>
        /// Fall speed on the Y axis above which the state switches to Accelerating; for example Y =
        /// 16 switches and Y = 15 stays.
        /// </summary>
        public const float SpeedLimit = 15f;

        private GameComponents _components = GameComponents.Instance;
        public override void OnEnterState(State prev)
        {
            _components.GameplayScreen.TestSubject.ChickenGraphics.StartNormalAnimation(EAnimationType.Default);
            _components.Audio.States.PlaySound(StateSounds.NeutralLoop, true, false);
            base.OnEnterState(prev);
        }

        public override bool Update(Microsoft.Xna.Framework.GameTime time)
        {
            if (!base.Update(time))
            {
                GameplayScreen game = _components.GameplayScreen;
                TestSubject ts = game.TestSubject;
                if (ts.Snowman.Body.GetLinearVelocity().Y > SpeedLimit)
                    return ts.EnterState(EStateType.Accelerating);
            }
            return false;
        }
    }
}
