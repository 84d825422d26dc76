/*
 * A finish-line artefact whose sprite is looked up by its enum name, with an upper-cased
 * checkpoint label drawn over it. The label's font, colour and offset come from field
 * initializers, which are set before the base constructor calls CreateGraphics.
 */
using System;

using Chicken.Environment;
using Chicken.HUD;
using Chicken.Player;
using Chicken.Sounds;
using Chicken.Textures;

using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Helpers
{
    public class FinishLine : Artefact
    {
        protected override EArtefact Name { get { return EArtefact.FinishLine; } }

        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Offset of the label's centre from the sprite position. Example: a sprite at (100, 200)
        /// centres the text at (293, 231).
        /// </summary>
        private readonly Vector2 TxtOffset = new Vector2(193f, 31f);
        private const float TextMaxWidth = 156f;
        private readonly Color TxtColor = new Color(52, 52, 52);
        private DrawableText _txtCheckpoint;

        public FinishLine(Vector2 pos, bool isInverse, ISpriteSheet sheet) : base(pos, isInverse, sheet) { }

        protected override void CreateGraphics(ISpriteSheet sheet)
        {
            graphics = sheet.GetSprite(Name.ToString());

            SpriteFont font = _components.Fonts[EFont.Huggable];
            _txtCheckpoint = new DrawableText(font, Strings.Checkpoint.ToUpperInvariant(), TextMaxWidth);
            _txtCheckpoint.Color = TxtColor;
            // Setting the origin to half the unscaled size makes Position the centre of the text.
            _txtCheckpoint.Origin = _txtCheckpoint.UnscaledSize / 2f;
            _txtCheckpoint.Position = position + TxtOffset;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Drawn after the base sprite so the label appears on top of it.
            _txtCheckpoint.Draw(gameTime);
        }
    }
}
