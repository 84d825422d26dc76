/*
 * A static boot obstacle. When a material player touches it, it applies a fixed impulse of (0, 30)
 * to the player's body, plays a kick sound and starts spinning its sprite.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Sounds;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Hatchery
{
    public class BootOnAStick : DestructibleObstacle
    {
        private bool _rotate;

        public override void Init()
        {
            base.Init();
            SetupAsStaticSpriteIlo(null, null, false);
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;
            // An immaterial player passes with no kick and no spin.
            if (!testSubject.IsImmaterial)
            {
                testSubject.Snowman.Body.ApplyLinearImpulseInOrigin(new Vector2(0f, 30f));
                GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.BootKick, false, false);
                _rotate = true;
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (_rotate)
            {
                // Turns 0.2 radians per update, not scaled by elapsed time. _rotate is never
                // cleared, so the boot keeps spinning.
                FirstBgRenderElement.Rotation += 0.2f;
            }
        }
    }
}
