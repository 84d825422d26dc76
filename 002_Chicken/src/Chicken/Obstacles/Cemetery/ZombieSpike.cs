/*
 * A static spike obstacle whose every hit kills the chicken once the base hit handling has run.
 */
using Chicken.Extensions;

namespace Chicken.Obstacles.Cemetery
{
    class ZombieSpike:InLevelObstacle
    {
        public override void Init()
        {
            SetupAsStaticSpriteIlo();
        }

        protected override void OnHit(Box2D.XNA.Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }
    }
}
