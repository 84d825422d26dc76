/*
 * Tilts a destructible anchor 30 degrees toward its wall side. On a hit it applies the Anchor
 * effect and removes itself, unless a Bathysphere effect is already active.
 */
using System.Linq;
using Chicken.Effects;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Aquarium
{
	class Anchor : DestructibleObstacle
	{
		public override void Init()
		{
			base.Init();

			SetupAsStaticSpriteIlo();

			FirstBgRenderElement.Rotation += (FirstAresIsInverse ? 1 : -1)*MathHelper.Pi/6;
			Bodies[0].Rotation = FirstBgRenderElement.Rotation;
		}

		protected override void OnHit(Box2D.XNA.Contact c)
		{
			base.OnHit(c);

			var level = GameComponents.Instance.GameplayScreen;
			
			// While a Bathysphere effect is active the anchor stays where it is.
			var containsDisfunctionEffect = level.CollectibleEffectManager.Effects.Any(e => e.Name == EEffect.Bathysphere);
			if (!containsDisfunctionEffect)
			{
				level.CollectibleEffectManager.TryAddEffect(EEffect.Anchor);
				RemoveEarly();
			}
		}
	}
}
