/*
 * Wraps another in-level collectible in a floating bubble that has its own dynamic circle body.
 * AddInLevel builds the bubble sprite and a body sized to it. Each Update pushes the body against
 * gravity and, while it is near the screen, moves the wrapped item and the sprite along with it. A
 * hit on the wrapped item removes the bubble and reports it as collected through the factory
 * assigned to Collectible.
 */
using System;
using Box2D.XNA;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles
{
    class BubbledCollectible : InLevelCollectible, IFloater
    {
        private InLevelCollectible _wrapped;
        private Jalnonor.Games.Common.Rendering.StaticSprite _bubble;
        public BubbledCollectible(InLevelCollectible wrapped)
        {
            _wrapped = wrapped;
            // The hit is detected on the wrapped item, and the bubble reacts to it through this
            // handler.
            _wrapped.GotHit += Wrapped_GotHit;
        }

        private void Wrapped_GotHit(InLevelCollectible sender)
        {
            GotHitWaitingToRemove = true;
            // This calls the base version, not this class's override, so the wrapped item's
            // RemoveAndDestroy is not run from here.
            base.RemoveAndDestroy();
            Collectible.OnCollected();
            BlockModule.Collectibles.Remove(this);
            BlockModule.Edibles.Remove(this);
        }

        public override void AddInLevel(Vector2 pos, Environment.BlockModule module)
        {
            BlockModule = module;
            _bubble = Collectible.SpriteSheet.GetSprite("big_bubble");
            _bubble.Origin = _bubble.UnscaledSize / 2;
            // The bubble's diameter is 1.5 times the wrapped item's desired size on each axis. For
            // example, a desired size of 40 and a 100-pixel sprite give a scale of 0.4, which is
            // 60 pixels.
            _bubble.Scale = _wrapped.Collectible.DesiredSize * 1.5f / _bubble.UnscaledSize;
            _bubble.Position = pos;

            var bDef = new BodyDef();
            bDef.fixedRotation = true;
            bDef.type = BodyType.Dynamic;
            bDef.userData = this;
            bDef.position = pos.VisualToWorld();
            Body = GameComponents.Instance.GameplayScreen.World.CreateBody(bDef);

            var fixtureDef = new FixtureDef();
            var shape = new CircleShape();
            // The radius comes from the scaled sprite width converted to world units, so the body
            // matches the bubble as drawn.
            shape._radius = _bubble.Size.X.ToWorld() / 2;
            fixtureDef.shape = shape;
            fixtureDef.isSensor = false;
            fixtureDef.restitution = 0.9f;
            Body.CreateFixture(fixtureDef);
        }

        public override void Update(GameTime time)
        {
            _wrapped.Update(time);
            var gsc = GameComponents.Instance.GameplayScreen;
            var cam = gsc.Camera;
            var pos = Position.WorldToVisual();
            // Within a 200 margin of the camera, the force is 1.4 times the opposite of gravity.
            // Farther out, the factor is 1, and the wrapped item and sprite positions are not
            // refreshed.
            if (pos.IsOnScreen(cam, 200))
            {
                Body.ApplyForceInOrigin(-gsc.World.Gravity * 1.4f);
                UpdateWrappedAndBubblePositions(Body.Position);
            }
            else
            {
                Body.ApplyForceInOrigin(-gsc.World.Gravity);
            }
        }

        public override void Draw(GameTime time)
        {
            var gc = GameComponents.Instance;
            _bubble.Draw(gc.GameTime);
            _wrapped.Draw(time);
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                UpdateWrappedAndBubblePositions(value);
            }
        }

        /// <summary>
        /// The value is in world coordinates. The wrapped item gets it unchanged, and the sprite
        /// gets it converted to visual coordinates.
        /// </summary>
        private void UpdateWrappedAndBubblePositions(Vector2 value)
        {
            _wrapped.Position = value;
            _bubble.Position = value.WorldToVisual();
        }

        public override void RemoveAndDestroy()
        {
            // The bubble's own removal runs first, then the wrapped item's.
            base.RemoveAndDestroy();
            _wrapped.RemoveAndDestroy();
        }
    }
}
