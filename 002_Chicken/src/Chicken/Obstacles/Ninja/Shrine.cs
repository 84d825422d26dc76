/*
 * Plays a mirrored, upright shrine clip whose first hit, while the chicken is not immaterial,
 * tries to add the Antidote effect once.
 */
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Ninja
{
    class Shrine : DestructibleObstacle
    {
        bool _once;

        public override void Init()
        {
            base.Init();
            // The clip's start is offset by a quarter of the placement phase.
            SetupAsAnimatedClip("Motions/OCEC/good_shrine", "good_shrine_back", InitialPhase * .25f);

            FirstBgRenderElement.SpriteEffects ^= SpriteEffects.FlipHorizontally;
            FirstBgRenderElement.Rotation = 0;
            Bodies[0].Rotation = 0;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            var screen = GameComponents.Instance.GameplayScreen;
            // _once is set only when the chicken is solid, so hits while it is immaterial leave
            // the Antidote for a later hit.
            if (!_once && !screen.TestSubject.IsImmaterial)
            {
                screen.CollectibleEffectManager.TryAddEffect(EEffect.Antidote);
                _once = true;
            }
        }
    }
}
