using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens.Gameplay
{
    /// <summary>
    /// Short texts shown on the screen where something happened during gameplay ("+50P", "+1L", "X2"...).
    /// Each one plays the motion from where it was added, then goes away.
    /// </summary>
    public class EventStringsRenderer
    {
        /// <summary>
        /// Time counts seconds since the string was added. It is the input to the shared motion.
        /// </summary>
        private class EventString
        {
            public string Text;
            public Vector2 Position;
            public SpriteFont Font;
            public Color Color;
            public float Time;
        }

        private readonly SpriteFont _font;
        private readonly Motion _motion;
        private readonly Color _color;

        private List<EventString> _strings = new List<EventString>();

        /// <summary>
        /// The font and colour are the defaults for the shorter AddString overloads.
        /// </summary>
        public EventStringsRenderer(SpriteFont font, Motion motion, Color color)
        {
            _font = font;
            _motion = motion;
            _color = color;
        }

        /// <param name="position">screen position the text starts from</param>
        public void AddString(string text, Vector2 position)
        {
            AddString(text, position, _font, _color);
        }

        public void AddString(string text, Vector2 position, Color color)
        {
            AddString(text, position, _font, color);
        }

        public void AddString(string text, Vector2 position, SpriteFont font, Color color)
        {
            // Every string starts at the beginning of the motion.
            _strings.Add(new EventString { Text = text, Position = position, Font = font, Color = color, Time = 0 });
        }

        public void Update(float elapsedSeconds)
        {
            foreach (EventString eventString in _strings)
            {
                eventString.Time += elapsedSeconds;
            }
            // A string is dropped once its time reaches the motion's duration, so Draw never
            // evaluates past the end.
            _strings.RemoveAll(x => x.Time >= _motion.Duration);
        }

        /// <summary>
        /// Draws inside the running sprite batch (the one without camera)
        /// </summary>
        public void Draw()
        {
            foreach (EventString eventString in _strings)
            {
                // The motion gives an offset over time, and the translation anchors it at the
                // point where the event happened.
                Transform2D transform = _motion.Evaluate(eventString.Time).Translate(eventString.Position);
                Renderer.DefaultSpriteBatch.DrawString(eventString.Font, eventString.Text, eventString.Color, transform);
            }
        }

        /// <summary>
        /// Drops every string in flight, for example when a run ends.
        /// </summary>
        public void Clear()
        {
            _strings.Clear();
        }
    }
}
