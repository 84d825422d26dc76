/*
 * Draws the player's ranking text, with an optional cup icon before it. UpdatePosition rebuilds
 * the text from the score snapshot retriever into a reused StringBuilder. DrawProgress draws
 * whatever text was last built, which is empty until the first update.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Chicken.Textures;
using Chicken.HUD;

namespace Chicken.Experiments.ProgressDrawers
{
    class PositionProgressDrawer : ProgressDrawer
    {
        #region Constants 

        private const float HorizOffset = 10;

        #endregion

        public int TopX { get; set; }

        private GameComponents _components = GameComponents.Instance;

        public StaticSprite CupSprite;

        private SpriteFont _font;
        private StringBuilder _sb;

        public PositionProgressDrawer(int topX)
        {
            TopX = topX;
            _font = _components.Fonts[EFont.CartonSix36];
            _sb = new StringBuilder();

            ProgressBarHeight = 50;
        }

        public override void DrawProgress(GameTime gameTime, Vector2 origin, Vector2 indicatorSize)
        {
            base.DrawProgress(gameTime, origin, indicatorSize);

            Vector2 position;

            if (CupSprite != null)
            {
                CupSprite.Position = origin + new Vector2(100, HorizOffset);
                // The text starts HorizOffset to the right of the cup, at the cup's Y position.
                position = new Vector2(CupSprite.Position.X + CupSprite.Size.X + HorizOffset, CupSprite.Position.Y);
                Renderer.DrawGraphics(CupSprite);
            }
            else
            {
                // Without a cup, the text is drawn at a fixed (100, 10) that is not offset by
                // origin.
                position = new Vector2(100, HorizOffset);
            }

            Renderer.DefaultSpriteBatch.DrawString(_font, _sb, position, Color.White);
        }

        public void UpdatePosition(int? position)
        {
            // Setting Length to 0 reuses the same buffer, which DrawString accepts directly,
            // instead of building a new string on each update.
            _sb.Length = 0;
            _sb.Append(_components.ScoresSnapshotRetriever.GetPositionString(TopX, position));
        }
    }
}
