/*
 * Keeps twelve translucent bubbles rising up the screen, each with its own size and speed, and
 * replaces a bubble that leaves the top with a fresh one below the bottom. LoadContent must run
 * before Play, because it allocates the arrays, indexed by bubble, that Play, Update and NewBubble
 * fill. Update only moves the bubbles upward; Draw works out the sideways wobble from total game
 * time. The effect never raises SpecialEffectEnded itself.
 */
using System;
using Chicken.Extensions;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// The aquarium's water: bubbles keep rising up the screen, wobbling, for as long as the experiment runs
    /// </summary>
    class Bubbles : BasicSpecialEffect
    {
        private const int NrBubbles = 12;
        private const int MinSize = 8;
        private const int MaxSize = 32;
        private const int MinSpeed = 60;
        private const int MaxSpeed = 160;
        private const float WobbleAmplitude = 6f;
        private const float Opacity = 0.5f;

        private StaticSprite _bubble;
        private Vector2[] _positions;
        private float[] _sizes;
        private float[] _speeds;
        private float[] _phases;
        private Random _random = new Random();

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.Bubbles; }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _bubble = sheet.GetSprite("big_bubble");
            _bubble.Origin = _bubble.UnscaledSize / 2;

            _positions = new Vector2[NrBubbles];
            _sizes = new float[NrBubbles];
            _speeds = new float[NrBubbles];
            _phases = new float[NrBubbles];
        }

        /// <summary>
        /// The bubbles start spread all over the screen
        /// </summary>
        public override void Play()
        {
            for (int i = 0; i < NrBubbles; i++)
            {
                // Random heights over the whole screen make the bubbles start spread out instead
                // of in a row.
                NewBubble(i, _random.Next(GameConstants.VIRTUAL_RESOLUTION_Y));
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < NrBubbles; i++)
            {
                // Speed is in pixels per second: at a speed of 100 and a 0.016 s frame, a bubble
                // rises 1.6 pixels.
                _positions[i].Y -= _speeds[i] * elapsed;
                // With the origin centred, a Y below minus the size means the whole bubble is
                // above the top edge.
                if (_positions[i].Y < -_sizes[i])
                {
                    // gone out at the top: a new one comes up from the bottom
                    NewBubble(i, GameConstants.VIRTUAL_RESOLUTION_Y + _sizes[i]);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            Vector2 camPos = GameComponents.Instance.GameplayScreen.Camera.Position.ToVector2();
            float time = (float)gameTime.TotalGameTime.TotalSeconds;
            for (int i = 0; i < NrBubbles; i++)
            {
                // The wobble is horizontal only and reaches up to 6 pixels each way, with a period
                // of pi seconds (about 3.1 s). The random phase keeps the bubbles from swaying in
                // step.
                Vector2 wobble = new Vector2(WobbleAmplitude * (float)Math.Sin(2 * time + _phases[i]), 0);
                _bubble.Scale = new Vector2(_sizes[i] / _bubble.UnscaledSize.X);
                Renderer.DrawGraphics(_bubble, camPos + _positions[i] + wobble, Color.White * Opacity);
            }
        }

        private void NewBubble(int index, float y)
        {
            // The new y is passed in before the size is redrawn, so a respawned bubble starts
            // below the bottom by its previous size.
            _positions[index] = new Vector2(_random.Next(GameConstants.VIRTUAL_RESOLUTION_X), y);
            _sizes[index] = _random.Next(MinSize, MaxSize);
            _speeds[index] = _random.Next(MinSpeed, MaxSpeed);
            _phases[index] = (float)_random.NextDouble() * MathHelper.TwoPi;
        }
    }
}
