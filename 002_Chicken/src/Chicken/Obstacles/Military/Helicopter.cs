/*
 * Animated obstacle that kills the chicken whenever its contact handler runs, after the base
 * handling.
 */
using Microsoft.Xna.Framework;
using Box2D.XNA;

namespace Chicken.Obstacles.Military
{
    class Helicopter : DestructibleObstacle
    {
        public override void Init()
        {
            base.Init();

            SetupAsAnimatedSpriteIlo(3, 1, 3, 12, default(Vector2));
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);

            KillChicken();
        }
    }
}
