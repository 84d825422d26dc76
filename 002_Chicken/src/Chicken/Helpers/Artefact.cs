/*
 * Defines level decorations that are placed at a fixed position and drawn untinted.
 * ArtefactHandler creates them from an EArtefact value, then updates and draws them in the order
 * they were added.
 */
using System.Collections.Generic;

using Chicken.GhostMode;
using Jalnonor.Games.Common.Rendering;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;

using Jalnonor.Games.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Chicken.Helpers
{
    public abstract class Artefact
    {
        protected Vector2 position;
        protected RenderElement2D graphics;
        protected bool isInverted;
        protected abstract EArtefact Name { get; }
        protected abstract void CreateGraphics(ISpriteSheet sheet);

        /// <summary>
        /// CreateGraphics runs from this base constructor, before the derived constructor's body.
        /// Derived field initializers have already run, so subclasses such as FinishLine can use
        /// those fields but not values set in their own constructor body.
        /// </summary>
        public Artefact(Vector2 pos, bool isInverted, ISpriteSheet sheet)
        {
            this.isInverted = isInverted;
            position = pos;
            CreateGraphics(sheet);
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
            // Draws the graphics at position with a white tint, which leaves the colors unchanged.
            Renderer.DrawGraphics(graphics, position, Color.White);
        }
    }

    public class ArtefactHandler
    {
        List<Artefact> _artefacts;

        private ISpriteSheet _sheet;

        /// <summary>
        /// Must run before AddNewArtefact, because it creates the list; Clear empties that list for
        /// reuse.
        /// </summary>
        public void LoadContent(ContentManager cm, List<EArtefact> artefacts, ISpriteSheet sheet)
        {
            _artefacts = new List<Artefact>();

            _sheet = sheet;
        }

        public void AddNewArtefact(EArtefact ea, Vector2 pos, bool isInverted = false)
        {
            Artefact art;
            // FinishLine is the only value mapped to a concrete type.
            switch (ea)
            {
                case EArtefact.FinishLine:
                    art = new FinishLine(pos, isInverted, _sheet);
                    break;
                default:
                    art = null;
                    break;
            }
            _artefacts.Add(art);
        }

        public void Update(GameTime gameTime)
        {
            foreach (var artefact in _artefacts)
            {
                artefact.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            foreach (var artefact in _artefacts)
            {
                artefact.Draw(gameTime);
            }
        }

        public void Clear()
        {
            _artefacts.Clear();
        }
    }
}
