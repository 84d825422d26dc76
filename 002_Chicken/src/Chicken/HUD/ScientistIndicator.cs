/*
 * Progress-bar drawer that shows an arrow centred in a 50-pixel-high bar, rotated to point at a
 * scientist's world position. Update works out the angle from a reference point derived from the
 * camera's position, and DrawProgress only places and draws the arrow.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Extensions;

namespace Chicken.HUD
{
    class ScientistIndicator : ProgressDrawer
    {
        private StaticSprite _arrow;

        public override void DrawProgress(GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
        {
            _arrow.Position = origin + new Vector2(indicatorSize.X / 2f, ProgressBarHeight / 2);
            _arrow.Draw(gameTime);
        }

        public ScientistIndicator(Textures.ISpriteSheet sheet)
        {
            _arrow = sheet.GetSprite("Arrow");
            // A centre origin makes the arrow rotate about its middle and lets Position in
            // DrawProgress mark its centre.
            _arrow.Origin = _arrow.UnscaledSize / 2f;
            _arrow.Scale = new Vector2(0.5f);
            ProgressBarHeight = 50;
        }

        public void Update(GameTime time, Vector2 scientistPos)
        {
            var gs = GameComponents.Instance.GameplayScreen;
            // The camera position plus a fixed offset is converted to world coordinates, so the
            // direction is measured in the same space as scientistPos.
            var a = gs.Camera.Position.ToVector2() + new Vector2(240, 400);
            var playerPos = VectorExtensions.VisualToWorld(a);
            var dif = scientistPos - playerPos;
            // Atan2 returns radians in (-π, π], measured from the positive X axis. A scientist
            // directly along +X gives 0.
            var angle = Math.Atan2(dif.Y, dif.X);

            _arrow.Rotation = (float)angle;
        }
    }
}
