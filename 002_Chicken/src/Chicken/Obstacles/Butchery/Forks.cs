/*
 * Places a static sprite obstacle whose every contact kills the chicken.
 */
using Box2D.XNA;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Butchery
{
    class Forks : InLevelObstacle
    {
      
        public override void Init()
        {
            SetupAsStaticSpriteIlo(null, null, false);
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }
    }
}
