/*
 * A destructible static spike that kills the chicken on contact after the base hit handling; its
 * single explosion is placed at its background sprite's position.
 */
using Box2D.XNA;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Chicken.Obstacles.Common
{
    public class Spike : DestructibleObstacle
	{
		public override void Init()
		{
            base.Init();
            SetupAsStaticSpriteIlo();
		}

		protected override void OnHit(Contact contact)
		{
			base.OnHit(contact);

            base.KillChicken();
		}

        public override List<Vector2> ExplosionsPositions
        {
            get { return new List<Vector2>() { FirstBgRenderElement.Position }; }
        }
    }
}
