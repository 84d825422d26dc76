/*
 * A static, centred saw sprite that kills the chicken on contact and spins a quarter turn per
 * second.
 */
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Common
{
    class RotatingSaw : DestructibleObstacle
    {
        public const float AngularVelocity = MathHelper.PiOver2;

        public override void Init()
        {
            base.Init();
            SetupAsStaticSpriteIlo();
            FirstBgRenderElement.Origin = FirstBgRenderElement.UnscaledSize / 2;
        }

        protected override void OnHit(Box2D.XNA.Contact c)
        {
            base.OnHit(c);
            this.KillChicken();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // To make it work in all the 4 direction, the angle has to change its sign as inverse
            float inverseSign = FirstBgRenderElement.SpriteEffects == SpriteEffects.FlipHorizontally ? -1 : 1;
            FirstBgRenderElement.Rotation += time.ElapsedSeconds() * AngularVelocity * inverseSign;
        }
    }
}
