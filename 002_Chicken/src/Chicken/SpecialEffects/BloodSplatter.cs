/*
 * Splashes six rotated blood splats at random screen spots and fades them out together over three
 * seconds, then signals its end. LoadContent must run before Play, and Play before Update or Draw:
 * LoadContent fetches the sprite and creates the lists that Play fills, and Play creates the
 * opacity transition that Update and Draw read. The three lists run in parallel, with one entry
 * per splat at the same index.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// A bucket of organs splashes over the screen: blood splats that fade away, then the effect ends
    /// </summary>
    class BloodSplatter : BasicSpecialEffect
    {
        private const int NrSplats = 6;
        private const int MinSize = 160;
        private const int MaxSize = 360;

        private StaticSprite _splat;
        private List<Vector2> _positions;
        private List<float> _sizes;
        private List<float> _rotations;
        private Transition1D _opacityTransition;
        private Random _random = new Random();

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.BloodSplatter; }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _splat = sheet.GetSprite("BloodSplatter");
            _splat.Origin = _splat.UnscaledSize / 2;

            _positions = new List<Vector2>();
            _sizes = new List<float>();
            _rotations = new List<float>();
        }

        public override void Play()
        {
            _positions.Clear();
            _sizes.Clear();
            _rotations.Clear();

            // Next's upper bound is exclusive, so sizes fall from 160 to 359 and positions lie
            // inside the virtual resolution.
            for (int i = 0; i < NrSplats; i++)
            {
                _positions.Add(new Vector2(_random.Next(GameConstants.VIRTUAL_RESOLUTION_X), _random.Next(GameConstants.VIRTUAL_RESOLUTION_Y)));
                _sizes.Add(_random.Next(MinSize, MaxSize));
                _rotations.Add((float)_random.NextDouble() * MathHelper.TwoPi);
            }

            // A new transition is made on every Play, so a repeated splash starts again from full
            // opacity.
            _opacityTransition = new Transition1D(1, 0, TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Another bucket: the screen is splashed anew
        /// </summary>
        public override void Double()
        {
            base.Double();
            // Play clears the old splats, so the new bucket replaces them instead of adding to
            // them.
            Play();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // The end is raised on every Update call while the transition is finished, and the
            // transition is no longer advanced.
            if (_opacityTransition.IsFinished)
            {
                OnSpecialEffectEnded(this);
                return;
            }
            _opacityTransition.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // The screen positions are offset by the camera so the splats stay fixed on the screen
            // while the camera moves.
            Vector2 camPos = GameComponents.Instance.GameplayScreen.Camera.Position.ToVector2();
            for (int i = 0; i < _positions.Count; i++)
            {
                // The scale maps the sprite's width to the chosen size: a size of 240 on a sprite
                // 120 pixels wide gives a scale of 2.
                _splat.Scale = new Vector2(_sizes[i] / _splat.UnscaledSize.X);
                _splat.Rotation = _rotations[i];
                Renderer.DrawGraphics(_splat, camPos + _positions[i], Color.White * _opacityTransition.Value);
            }
        }
    }
}
