/*
 * Static dummy that kicks the chicken: after base contact handling it applies an impulse of (0,
 * 30) at the chicken body's origin and plays a kick sound.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Ninja
{
    class TrainingDummy : DestructibleObstacle
    {
        public override void Init()
        {
            base.Init();
            SetupAsStaticSpriteIlo();
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);

            TestSubject testSubject = _components.GameplayScreen.TestSubject;
            testSubject.Snowman.Body.ApplyLinearImpulseInOrigin(new Vector2(0f, 30f));
            _components.Audio.Gameplay.PlaySound(GameplaySounds.BootKick);
        }

        /// <summary>
        /// Field initialisers run before any constructor body, so this field is set before Init or
        /// OnHit can use it.
        /// </summary>
        GameComponents _components = GameComponents.Instance;
    }
}
