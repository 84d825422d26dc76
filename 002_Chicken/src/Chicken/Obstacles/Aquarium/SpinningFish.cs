/*
 * Spins a fish that kills on contact at 0.75 rad/s, taking direction and start angle from
 * InitialPhase. The body and the sprite always share one angle.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Aquarium
{
	class SpinningFish : DestructibleObstacle
	{
		const float RadiansPerSecond = .75f;

		public override void Init()
		{
			base.Init();

			// A phase above 0.5 reverses the spin, and each half maps to 0..1 of a turn; for
			// example, 0.75 gives a start angle of -π.
			FirstAresIsInverse = InitialPhase > .5f;
			SetupAsAnimatedSpriteIlo(4, 2);
			if (FirstAresIsInverse)
				InitialPhase -= .5f;
			InitialPhase *= 2;

			Bodies[0].Rotation = FirstBgRenderElement.Rotation = (!FirstAresIsInverse ? InitialPhase*MathHelper.Pi*2 : -InitialPhase*MathHelper.Pi*2);
		}

		public override void Update(GameTime time)
		{
			base.Update(time);

			var elapsed = (float)time.ElapsedGameTime.TotalSeconds;
			var newRot = RadiansPerSecond*elapsed;
			Bodies[0].Rotation = FirstBgRenderElement.Rotation = (!FirstAresIsInverse ? FirstBgRenderElement.Rotation + newRot : FirstBgRenderElement.Rotation - newRot);
		}

		protected override void OnHit(Contact c)
		{
			base.OnHit(c);

			KillChicken();
		}

		public override System.Collections.Generic.List<Vector2> ExplosionsPositions
		{
			get
			{
				return new System.Collections.Generic.List<Vector2>()
				{
					Bodies[0].GetWorldCenter().WorldToVisual()
				};
			}
		}
	}
}
