/*
 * An animated saw obstacle that kills the chicken on contact, after the base hit handling runs.
 */
using Box2D.XNA;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Common
{
    public class Saw : InLevelObstacle
    {
       public override void Init()
        {
       		SetupAsAnimatedSpriteIlo(2, 2, 4, 32,  Vector2.Zero, 2);
        }

		protected override void OnHit(Contact c) {
			base.OnHit(c);
			KillChicken();
		}
	}
}
