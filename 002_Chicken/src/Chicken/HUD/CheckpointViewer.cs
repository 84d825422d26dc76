/*
 * A HUD element that shows the current checkpoint number and, below it, the total number of
 * chunks, or a fixed symbol in endless mode. The current number is an animated FosufidSpriteFont
 * that is updated each frame and given new text whenever the level reports a new chunk. The total
 * is drawn as plain grey text. LoadContent creates the sprites and fonts and then calls
 * Initialize, which depends on them.
 */
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Chicken.UserControls;

using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.HUD
{
    public class CheckpointViewer : UserControls.ControlBase
    {
        private StaticSprite _flag;
        private StaticSprite _delimiter;

        private Vector2 _flagPosition;
        private Vector2 _currentChkPos;
        private Vector2 _highestChkPos;

        private SpriteFont _fosuHighScore;
        private FosufidSpriteFont _fosuScoreCurrent;
        private string _longestCheckpoint;
        
        private GameComponents _components = GameComponents.Instance;

        public void Initialize()
        {
            GameplayScreen screen = _components.GameplayScreen;

            // Chunk ids start at 0 but the display starts at 1, so chunk 0 shows "1".
            SetNewText((screen.EnvironmentLevel.ChickenChunkID + 1).ToString());
            if (screen.Experiment.IsEndless)
                _longestCheckpoint = "¾";
            else
                _longestCheckpoint = screen.Experiment.ChunkConfigProducer.NrOfChunks.ToString();

            // Through this handler the number follows every chunk change.
            _components.GameplayScreen.EnvironmentLevel.EnteredNewChunk += EnvironmentLevel_EnteredNewChunk;
        }

        public void LoadContent(ISpriteSheet sheet)
        {
            _delimiter = sheet.GetSprite("CheckpointDelimiter");
            _delimiter.Position = new Vector2(50f, 760f);

            _flag = sheet.GetSprite("Flag");
            _flagPosition = new Vector2(0, 725);

            _currentChkPos = new Vector2(75f, 750f);
            _highestChkPos = new Vector2(75f, 765f);

            _fosuScoreCurrent = new FosufidSpriteFont(EFont.HashuFontLarger, "1", new Color(255, 245, 148), true,
                    _currentChkPos, .7f, 1.4f, 1f, 1f, System.TimeSpan.FromSeconds(.3));

            _fosuHighScore = _components.Fonts[EFont.HashuFontLarger];
            // Initialize calls SetNewText, so the current-number font must already exist.
            Initialize();
        }

        private void EnvironmentLevel_EnteredNewChunk(Environment.LevelChunk oldChunk, Environment.LevelChunk newChunk)
        {
            SetNewText((newChunk.Id + 1).ToString());
        }

        public void SetNewText(string text)
        {
            _fosuScoreCurrent.SetNewText(text, 480f);
            // Restarts the font's transitions so each change animates again.
            _fosuScoreCurrent.ReinitializeTransitions();
        }

        public override void Update(GameTime gameTime)
        {
            _fosuScoreCurrent.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Renderer.DrawGraphics(_flag, _flagPosition, Color.White);
            Renderer.DrawGraphics(_delimiter);
            _fosuScoreCurrent.Draw(gameTime);

            // Centres the total horizontally on _highestChkPos. Example: text 40 wide is drawn
            // from x 55 for the anchor at x 75.
            Vector2 textSize = _fosuHighScore.MeasureString(_longestCheckpoint);
            Renderer.DefaultSpriteBatch.DrawString(_fosuHighScore,
                _longestCheckpoint,
                _highestChkPos - new Vector2(textSize.X / 2f, 0),
                Color.Gray, 0f, Vector2.Zero, .7f, SpriteEffects.None, 0f);
        }

        public void Reset()
        {
            // Returns the display to the first checkpoint before Initialize sets the current chunk
            // number.
            _fosuScoreCurrent.SetNewText("1", 480f);
            Initialize();
        }
    }
}
