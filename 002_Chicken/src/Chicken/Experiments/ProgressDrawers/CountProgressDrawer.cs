/*
 * Draws a count readout inside a HUD progress bar: an optional item sprite on the left, a centred
 * "X", and an animated number on the right. The constructor measures the "X" string once so that
 * every draw can centre it. UpdateCount swaps in the new number and restarts the font's
 * transitions, and DrawProgress advances and draws the font on each frame.
 */
using System.Windows;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Chicken.UserControls;

namespace Chicken.Experiments.ProgressDrawers
{
    internal class CountProgressDrawer : HUD.ProgressDrawer
    {
        private const string X = "X";

        private FosufidSpriteFont _countFosu;
        public StaticSprite CountItem;
        private Vector2 xSize;

        public CountProgressDrawer()
        {
            ProgressBarHeight = 50;

            _countFosu = new FosufidSpriteFont(EFont.HashuFontLarger, Color.White, "0", true, shadowIntesity: 0.3f, scaleTo: 1.3f);
            // The "X" is measured once here; subtracting half this size in DrawProgress centres
            // the string on the bar's midpoint.
            xSize = _countFosu.Font.MeasureString(X);
        }

        public override void DrawProgress(Microsoft.Xna.Framework.GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
        {
            _countFosu.Update(gameTime);

            // This is the midpoint of the bar, for example origin (0,0) with width 200 gives
            // (100,25), since ProgressBarHeight is 50.
            var pos = origin + new Vector2(indicatorSize.X / 2f, ProgressBarHeight / 2);

            // The number sits 40 pixels right of the midpoint and the item sprite sits 50 left and
            // 3 up, so the three parts read "item X count".
            _countFosu.Position = pos + new Vector2(40, 0);
            _countFosu.Draw(gameTime);

            Renderer.DefaultSpriteBatch.DrawString(_countFosu.Font, X, pos - 0.5f * xSize, _countFosu.Color);

            if (CountItem != null)
            {
                CountItem.Position = pos - new Vector2(50, 3);
                // Setting the origin to half the unscaled size makes Position the sprite's centre
                // rather than its top-left corner.
                CountItem.Origin = CountItem.UnscaledSize / 2f;
                Renderer.DrawGraphics(CountItem);
            }
        }
        
        public void UpdateCount(int newValue)
        {
            _countFosu.SetNewText(newValue.ToString(), 480f);
            _countFosu.ReinitializeTransitions();
        }
    }
}
