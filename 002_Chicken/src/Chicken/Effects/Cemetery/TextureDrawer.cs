/*
 * Shows a ring of crosses that orbits the player, grows out while fading in, then shrinks back and
 * removes itself. InitTransitions must run before Update, and LoadContent before Draw, because
 * each reads the fields the other creates. Update moves the radius, alpha and scale transitions
 * together, each over half a second, and places each cross around the player's visual position. It
 * reverses all three transitions each time the alpha transition finishes.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;


using Chicken.Textures;
using Chicken.Extensions;
using Chicken.Effects.Common;


namespace Chicken.Effects.Cemetery
{
    class CrossDrawer : IComponent
    {
        const float Seconds = 0.5f;
        const string CrossPath = "HolyCross";


        int _circleMaxRadius;

        Transition1D _circleRadiusTransition;
        Transition1D _alphaTransition;
        Transition1D _scaleTransition;

        private StaticSprite[] _crosses;


        int _nrCrosses;

        float _diff;

        float _angle;

        GameComponents _components = GameComponents.Instance;


        public CrossDrawer(int circleMaxRadius, int nrOfCrosses)
        {
            _circleMaxRadius = circleMaxRadius;
            _nrCrosses = nrOfCrosses;
            _crosses = new StaticSprite[_nrCrosses];
            // Spaces the crosses evenly around the circle; with 4 crosses the gap is a quarter
            // turn (π/2).
            _diff = MathHelper.TwoPi / _nrCrosses;
        }

        public void InitTransitions()
        {
            _circleRadiusTransition = new Transition1D(0, _circleMaxRadius, TimeSpan.FromSeconds(Seconds));
            _alphaTransition = new Transition1D(0f, 1f, TimeSpan.FromSeconds(Seconds));
            _scaleTransition = new Transition1D(0f, 1f, TimeSpan.FromSeconds(Seconds));
        }

        public void LoadContent(ISpriteSheet sheet)
        {
            var cross = sheet.GetSprite(CrossPath);
            for (int i = 0; i < _nrCrosses; i++)
            {
                // Each cross gets its own clone so that its position, scale and color can be set
                // separately.
                _crosses[i] = (StaticSprite)cross.Clone();

                _crosses[i].Origin = _crosses[i].UnscaledSize/2; ;
                _crosses[i].Color = Color.White;
                _crosses[i].Position = Vector2.Zero;
                _crosses[i].Scale = Vector2.Zero;
            }
        }

        public void Update(GameTime gameTime)
        {
            
            _circleRadiusTransition.Update(gameTime);
            _alphaTransition.Update(gameTime);
            _scaleTransition.Update(gameTime);

            var playerPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
            // The ring turns 0.1 radians per Update call, so its spin speed follows the frame rate
            // rather than elapsed time.
            _angle += 0.1f;
            for (int i = 0; i < _nrCrosses; i++)
            {

                _crosses[i].Color = Color.White * _alphaTransition.Value;
                _crosses[i].Scale = new Vector2(_scaleTransition.Value);

                _crosses[i].Position = new Vector2((float)Math.Cos(_diff * i + _angle),
                    (float)Math.Sin(_diff * i + _angle)) * _circleRadiusTransition.Value + playerPos;
            }
            // The first time alpha finishes it is at 1, so the transitions reverse and the ring
            // shrinks and fades. The next time it finishes it is at 0, and the drawer removes
            // itself from RandomComponents.
            if (_alphaTransition.IsFinished)
            {
                if (_alphaTransition.Value == 0)
                {
                    _components.GameplayScreen.RandomComponents.Remove(this);
                }
                _alphaTransition.Reverse();
                _scaleTransition.Reverse();
                _circleRadiusTransition.Reverse();

            }
        }

        public void DrawBehind(GameTime time)
        {
            foreach (var cross in _crosses)
            {
                Renderer.DrawGraphics(cross);
            }
        }

        public void RemoveAndDestroy()
        {

        }
    }
}
