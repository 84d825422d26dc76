/*
 * Static spike that kills the chicken on contact. It carries a separate head sprite that spins 0.1
 * radians per Update call, regardless of elapsed time, and is drawn before the base sprite.
 */
using Chicken.Extensions;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Box2D.XNA;
using Chicken.Screens.Gameplay;

namespace Chicken.Obstacles.Physics
{
    class PhysicsSpike : DestructibleObstacle
    {
        readonly Vector2 HeadOffset = new Vector2(58f, 27f);
        const float RotFactor = 0.1f;

        StaticSprite _spikeHead;

        public override void Init()
        {
            base.Init();
            SetupAsStaticSpriteIlo();

            _spikeHead = Factory.SpriteSheet.GetSprite("PhysicsSpikeHead");
            _spikeHead.Origin = _spikeHead.UnscaledSize / 2f;

            // Subtracting the visual origin makes the offset relative to the sprite's pivot. The
            // offset is mirrored in x when inverse, then rotated with the sprite. Example: an
            // origin of (40, 20) gives (18, 7), or (-18, 7) when inverse, before rotation.
            Vector2 rotatedOffset = HeadOffset - FirstAresVisualOrigin;
            if (FirstAresIsInverse)
            {
                rotatedOffset = new Vector2(-rotatedOffset.X, rotatedOffset.Y);
            }
            Matrix rotMatrix = Matrix.CreateRotationZ(FirstBgRenderElement.Rotation);
            Vector2 trueOffset = Vector2.Transform(rotatedOffset, rotMatrix);

            _spikeHead.Position = FirstBgRenderElement.Position + trueOffset;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _spikeHead.Rotation += RotFactor;
        }

        public override void DrawBehind(GameTime time)
        {
            _spikeHead.Draw(time);
            base.DrawBehind(time);
        }
    }
}
