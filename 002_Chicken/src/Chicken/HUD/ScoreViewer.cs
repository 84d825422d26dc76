/*
 * Displays the score as a count that animates from the old value to the new one on each
 * ScoreKeeper change, with a glowing star that follows the right edge of the number on a spring.
 * Position is forwarded to the count display, and the star is only placed once that position is
 * non-zero.
 */
using System;
using Chicken.Score;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.HUD
{
    public class ScoreViewer : ControlBase
    {
        #region Variables

        private readonly SpriteFont _fontLarge;   
        private readonly ScoreKeeper _keeper;
        private GradualCountDisplay _countDisplay;
        private StaticSprite _starSprite;

        private Spring2D _starSpring;
        private bool _initStarSpring;

        #endregion

        public Vector2 ScoreSize { get { return _countDisplay.Size; } }

        /// <summary>
        /// Fixed height in pixels; FallingHud uses it to stack the progress indicator and the
        /// progress drawer beneath the score.
        /// </summary>
        public int Height { get { return 55; } }

        public ScoreViewer(ScoreKeeper keeper)
        {
            _fontLarge = GameComponents.Instance.Fonts[EFont.HashuFontLarger];
            _countDisplay = new GradualCountDisplay(_fontLarge, 0, new Color(255, 245, 148), Color.Red, Color.White, TimeSpan.FromSeconds(2));

            _keeper = keeper;
            // Each score change restarts the count animation from the old score to the new one.
            _keeper.ScoreChanged += (sender, args) =>
                                        {
                                            _countDisplay.CountToValue(args.OldScore, args.NewScore);                                            
                                        };
        }

        public void LoadContent(ISpriteSheet sheet)
        {
            _starSprite = sheet.GetSprite("star_glow");
            _starSprite.Origin = _starSprite.UnscaledSize * 0.5f;
        }

        public override void Update(GameTime gameTime)
        {
            _countDisplay.Update(gameTime);

            //star

            if (_countDisplay.Position != Vector2.Zero)
            {
                if (!_initStarSpring)
                {
                    // The spring is created once and starts at its target so the star appears in
                    // place; after that it eases toward the moving target.
                    _starSpring = new Spring2D(1, 10, 1000);
                    _starSpring.Value = _countDisplay.Position + _countDisplay.Size * new Vector2(1f, 0.5f) + Vector2.UnitX*25;
                    _initStarSpring = true;
                }
                // The target is the right edge of the count, vertically centred, plus 25 px.
                _starSpring.TargetValue = _countDisplay.Position + _countDisplay.Size * new Vector2(1f, 0.5f) + Vector2.UnitX * 25;

                _starSpring.Update((float) gameTime.ElapsedGameTime.TotalSeconds);

                _starSprite.Position = _starSpring.Value;
            }
        }

        public override void Draw(GameTime time)
        {
            _countDisplay.Draw(time);

            Renderer.DrawGraphics(_starSprite);
            
        }

        

        /// <summary>
        /// Snaps the display to the keeper's current score.
        /// </summary>
        public void Reset()
        {
            _countDisplay.Reset(_keeper.Score);
        }

		public override Vector2 Position
		{
			get
			{
				return _countDisplay.Position;
			}
			set
			{
				_countDisplay.Position = value;
			}
		}


	}
}
