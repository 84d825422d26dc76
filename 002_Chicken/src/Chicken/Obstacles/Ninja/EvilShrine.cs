/*
 * Destructible shrine whose clip starts at a phase-based offset and is drawn mirrored against its
 * setup and upright. The first hit while the test subject is not immaterial requests the
 * EvilSpirits effect, and later hits do not.
 */
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Ninja
{
	class EvilShrine : DestructibleObstacle
	{
		bool _once;
		public override void Init()
		{
			base.Init();
			SetupAsAnimatedClip("Motions/OCEC/evil_shrine", "evil_shrine_back", InitialPhase * 0.41f, null, null, false);
			// XOR toggles whatever flip the setup applied instead of forcing one value.
			FirstBgRenderElement.SpriteEffects = FirstBgRenderElement.SpriteEffects ^ SpriteEffects.FlipHorizontally;
			FirstBgRenderElement.Rotation = 0;
			// Body and render element are both set to zero rotation so they stay aligned.
			Bodies[0].Rotation = 0;
		}

		protected override void OnHit(Box2D.XNA.Contact c)
		{
			base.OnHit(c);
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            
            // _once is only ever set, so at most one request is made per shrine; immaterial
            // contacts do not use it up.
            if (!_once && !gameplayScreen.TestSubject.IsImmaterial)
			{
                gameplayScreen.CollectibleEffectManager.TryAddEffect(EEffect.EvilSpirits);
                _once = true;
			}
		}
	}
}
