/*
 * A saw on a rail whose sprite spins at π rad/s, replacing the base's animated saw. The rail
 * movement is still done by SawOnRail.
 */
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Common
{
    class RotatingSawOnRail : SawOnRail
    {
        private const float AngularVelocity = MathHelper.Pi;

        protected override RenderElement2D CreateRenderElement(Vector2 worldPos, float rotation)
        {
            var texManager = Factory.SpriteSheet;
            Texture2D tex = texManager.GetTexture("RotatingSaw");
            // The centred origin makes the sprite spin about its middle. The starting rotation is
            // the one SawOnRail passes in.
            RotatingSpriteRenderElement renderElement = new RotatingSpriteRenderElement(tex, texManager.GetRectangle("RotatingSaw"), AngularVelocity);

            renderElement.Origin = renderElement.UnscaledSize / 2;
            renderElement.Rotation = rotation;

            return renderElement;
        }

        private class RotatingSpriteRenderElement : StaticSprite
        {
            private float _angularVelocity;

            public RotatingSpriteRenderElement(Texture2D tex, Rectangle? sourceRect, float angularVelocity)
                : base(tex, sourceRect)
            {
                _angularVelocity = angularVelocity;
            }

            public override void Update(float elapsedSeconds)
            {
                base.Update(elapsedSeconds);
                // Rotation builds up over elapsed time, so one second adds π, which is half a
                // turn.
                Rotation += _angularVelocity * elapsedSeconds;
            }
        }
    } 
}
