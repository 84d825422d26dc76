using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Chicken.Obstacles;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Box2D.XNA;
using Chicken.Player;
using Chicken.Extensions;

namespace Chicken.Effects.Military
{
    class Decoy : IDisposable, IHavePosition
    {
        private GameComponents _components = GameComponents.Instance;
        
        Body _decoyBody;
        StaticSprite _decoySprite;
        Snowman _target;
        float _distance;

        public Decoy(Snowman target, StaticSprite decoySprite, float distance)
        {
            _decoySprite = decoySprite;
            _target = target;
            _distance = distance;
            // Centring the origin makes the sprite drawn at the body position sit centred on the
            // circle.
            _decoySprite.Origin = _decoySprite.UnscaledSize / 2;
            CreateDecoyBody(_decoySprite);
            // Starts the body at the target's position shifted by the distance along the y axis,
            // converted from visual to world units, for example 50 visual units for DecoyEffect.
            _decoyBody.Position = _target.Body.Position - new Vector2(0, _distance).VisualToWorld();
        }

        public void Update(GameTime time)
        {
            _decoySprite.Position = _decoyBody.Position.WorldToVisual();
        }

        public void Draw(GameTime time)
        {
            Jalnonor.Games.Common.Rendering.Renderer.DrawGraphics(_decoySprite);
        }

        private void CreateDecoyBody(StaticSprite decoySprite)
        {
            var fixture = Chicken.Materials.Material.Snow.GetFixture();
            fixture.density = 0.3f;
            
            var snowmanSize = decoySprite.Size.VisualToWorld();
            // The radius is half the smaller sprite dimension, so the circle fits inside the
            // sprite's bounds.
            fixture.shape = new CircleShape
            {
                _radius = Math.Min(snowmanSize.X, snowmanSize.Y) / 2,
                _p = Vector2.Zero
            };

            var bodyDef = new BodyDef
            {
                type = BodyType.Static,
                fixedRotation = true
            };

            _decoyBody = _components.GameplayScreen.World.CreateBody(bodyDef);
            _decoyBody.SetBullet(true);
            _decoyBody.CreateFixture(fixture);
        }

        public Body Body
        {
            get { return _decoyBody; }
        }

        /// <summary>
        /// Afterwards the body is no longer in the world, so Update, Position and Body should not
        /// be used again.
        /// </summary>
        public void Dispose()
        {
            _components.GameplayScreen.World.DestroyBody(_decoyBody);
        }


        /// <summary>
        /// Reads and writes the body position in world units, whereas the sprite position is in
        /// visual units.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return _decoyBody.Position;
            }
            set
            {
                _decoyBody.Position = value;
            }
        }
    }
}
