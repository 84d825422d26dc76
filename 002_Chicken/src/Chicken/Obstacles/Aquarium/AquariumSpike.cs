/*
 * Sets up a destructible obstacle that is drawn as a static sprite with a sensor body, and kills
 * the chicken when it is touched before being destroyed.
 */
using Box2D.XNA;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.Obstacles.Aquarium
{
    class AquariumSpike : DestructibleObstacle
    {
        public override void Init()
        {
            base.Init();

            SetupAsStaticSpriteIlo();
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }
    }
}
