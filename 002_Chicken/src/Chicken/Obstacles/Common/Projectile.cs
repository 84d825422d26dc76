/*
 * Moves a sensor body and its sprite along a straight path in front of a launcher. The constructor
 * takes the launcher's visual position. LoadContent derives the start and end of the path from a
 * rotation and builds a two-second transition, and CreateBody adds the sensor. Both must run
 * before Shoot or Update, which use the transition and the body. While awake, each Update advances
 * the transition and copies its value to the sprite, and in world units to the body; while asleep,
 * both are parked at the end point and nothing is drawn.
 */
using System;
using Chicken.Obstacles.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Materials;

namespace Chicken.Obstacles.Common
{
    class Projectile
    {
        RenderElement2D _renderElement;
        Body _body;
        float _rotation;

        /// <summary>
        /// Visual-space endpoints of the path; _startTarget holds the launcher position until
        /// LoadContent shifts it forward.
        /// </summary>
        Vector2 _startTarget, _endTarget;

        Transition2D _trans;

        const float DiffBig = 480f;
        const float DiffSmall = 80f;
        const float TransSeconds = 2f;

        bool _isInverse;
        bool _isAwake;

        public Body Body
        {
            get { return _body; }
            set { _body = value; }
        }

        public Projectile(Vector2 startTarget)
        {
            _startTarget = startTarget;
        }

        public void LoadContent(RenderElement2D renderElement, float rotation, bool isInverse)
        {
            _renderElement = renderElement;
            // Centring the origin makes rotation and flipping pivot on the middle of the sprite.
            _renderElement.Origin = _renderElement.UnscaledSize / 2f;
            _renderElement.Rotation = rotation;
            _rotation = rotation;
            _isInverse = isInverse;
            if (_isInverse)
            {
                _renderElement.SpriteEffects = SpriteEffects.FlipHorizontally;
            }

            Vector2 dir = new Vector2(1f, 0f);
            dir = Vector2.Transform(dir, Matrix.CreateRotationZ(_rotation));
            dir.Normalize();

            // Both components get the same value, so the component-wise products below scale dir
            // by 80 and 480, negated when inverse. Example: rotation 0 and launcher (100, 200)
            // give start (180, 200) and end (580, 200); inverse gives start (20, 200) and end
            // (-380, 200).
            Vector2 smallDiff = new Vector2(_isInverse ? -DiffSmall : DiffSmall);
            Vector2 bigDiff = new Vector2(_isInverse ? -DiffBig : DiffBig);

            _endTarget = _startTarget + dir * bigDiff;
            _startTarget += dir * smallDiff;

            _trans = new Transition2D(_startTarget, _endTarget, TimeSpan.FromSeconds(TransSeconds));
        }

        public void CreateBody()
        {
            BodyDef bd = new BodyDef();
            bd.type = BodyType.Dynamic;
            _body = GameComponents.Instance.GameplayScreen.World.CreateBody(bd);

            CircleShape shape = new CircleShape();
            FixtureDef fd = Material.Block.GetFixture();
            shape._radius = 0.35f;
            fd.shape = shape;
            fd.isSensor = true;
            // The fixture tag and the body's user data let contact handling recognise the
            // projectile; as a sensor it reports overlaps without pushing other bodies.
            fd.userData = "CannonBomb";
            _body.CreateFixture(fd);
            _body.SetUserData(this);
        }

        public void Shoot()
        {
            _trans.Reinitialize();
            _body.Position = _trans.StartPos.VisualToWorld();
            _renderElement.Position = _trans.StartPos;
        }

        public void Update(GameTime time)
        {
            if (_isAwake)
            {
                if (!_trans.IsFinished)
                {
                    _trans.Update(time);
                    _renderElement.Position = _trans.Value;
                    _body.Position = _trans.Value.VisualToWorld();
                }

                _renderElement.Update(time);
            }
            else
            {
                _renderElement.Position = _trans.EndPos;
                _body.Position = _trans.EndPos.VisualToWorld();
            }
        }

        public void Draw(GameTime time)
        {
            if (_isAwake)
            {
                _renderElement.Draw(time);
            }
        }

        public void Sleep()
        {
            _isAwake = false;
        }

        public void WakeUp()
        {
            _isAwake = true;
        }
    }
}
