/*
 * Draws a pirate that alternates between an idle loop and a throw animation. When the throw
 * animation is on frame 5, a rum bottle appears at the pirate's hand and flies in a straight line
 * along the facing direction while spinning. A static sensor circle follows the bottle. The
 * animations switch each time the current one changes to frame 0. Hitting the bottle sensor kills
 * the chicken only once a bottle has been thrown; hitting any other body of the pirate always
 * kills it.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Ninja
{
    class Pirate : DestructibleObstacle
    {
        private const int ThrowFrame = 5;

        private const float _bottleXSpeed = 350f;

        private AnimatedSprite _idleAnim;
        private AnimatedSprite _throwAnim;

        private bool _idle = true;
        private StaticSprite _rumBottle;
        private Vector2 _bottleThrowPos = new Vector2(50, 87);
        private float _rotationSpeed = 4*MathHelper.Pi;
        private float _initialRotation = MathHelper.Pi;
        private Body _bottleSensor;
        private bool _bottleIsThrown;
        private Vector2 _throwDir;
        public Body BottleSensor { get { return _bottleSensor; } }

        public override void Init()
        {
            base.Init();

            //  Set up animations

            _idle = true;
            _bottleIsThrown = false;
            var idleSettings = new AnimationSettings(4, 3, 12, 10, 0, Vector2.Zero, Factory.SpriteSheet.GetRectangle("PirateIdle"));
            _idleAnim = CreateAnimation(Factory.SpriteSheet, FirstAres, idleSettings);

            var throwAnilmSettings = new AnimationSettings(7, 1, 7, 10, 0, Vector2.Zero, Factory.SpriteSheet.GetRectangle("PirateThrow"));
            _throwAnim = CreateAnimation(Factory.SpriteSheet, FirstAres, throwAnilmSettings);


            var origin = _throwAnim.Origin;
            // The throw animation's origin Y is set so its bottom lies the same distance below the
            // origin as the idle animation's, keeping both on the same ground line.
            origin.Y = _throwAnim.Size.Y - (_idleAnim.Size.Y - _idleAnim.Origin.Y);
            _throwAnim.Origin = origin;

            //  Set up body

            var body = GetStaticSensorBodyForAres(FirstAres);
            Bodies.Add(body);

            // The phase picks the starting idle frame; e.g. InitialPhase 0.5 gives floor(5.95) =
            // 5, and phase 1 gives 11.
            var frame = (int)Math.Floor(MathHelper.Lerp(0, 11.9f, InitialPhase));
            _idleAnim.CurrentAnimation.Reset(frame);

            // XOR toggles the horizontal flip on both animations.
            _idleAnim.SpriteEffects ^= SpriteEffects.FlipHorizontally;
            _throwAnim.SpriteEffects ^= SpriteEffects.FlipHorizontally;

            var rotMatr = Matrix.CreateRotationZ(FirstAresRotation);
            // For an inverse placement, the throw point is mirrored across the idle width, the
            // spin is reversed, the bottle starts at π/2, and the throw direction is -X rotated by
            // the placement's rotation.
            if (FirstAresIsInverse)
            {
                _bottleThrowPos = new Vector2(_idleAnim.Size.X - _bottleThrowPos.X, _bottleThrowPos.Y);
                _rotationSpeed *= -1;
                _initialRotation = MathHelper.PiOver2;

                _throwDir = Vector2.Transform(-Vector2.UnitX, rotMatr);
            }
            else
            {
                _throwDir = Vector2.Transform(Vector2.UnitX, rotMatr);
            }

            _rumBottle = Factory.SpriteSheet.GetSprite("RumBottle");
            _rumBottle.Origin = new Vector2(21, 11);
            // The bottle stays transparent until the first throw.
            _rumBottle.Alpha = 0;

            var bottleSensorBodyDef = new BodyDef();
            bottleSensorBodyDef.type = BodyType.Static;
            var bottleSensorFixDef = new FixtureDef { isSensor = true, shape = new CircleShape { _radius = 25.ToWorld() } };

            var screen = GameComponents.Instance.GameplayScreen;
            _bottleSensor = screen.World.CreateBody(bottleSensorBodyDef);
            _bottleSensor.CreateFixture(bottleSensorFixDef);

            // The bottle sensor becomes one of the obstacle's bodies next to the pirate's own
            // sensor body.
            Bodies.Add(_bottleSensor);
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            if (c.InvolvesBody(_bottleSensor))
            {
                if (_bottleIsThrown)
                {
                    KillChicken();
                }
            }
            else
                KillChicken();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            var anim = _idle ? _idleAnim : _throwAnim;
            var unscale = (float)time.ElapsedGameTime.TotalSeconds;

            var anCurr = anim.CurrentAnimation;
            var oldFrame = anCurr.CurrentFrame;
            anim.Update(time);
            var newFrame = anim.CurrentAnimation.CurrentFrame;
            // A change to frame 0 means the current animation has wrapped, so control passes to
            // the other animation.
            if (newFrame != oldFrame)
            {
                if (newFrame == 0)
                    _idle = !_idle;
            }

            if (!_idle)
            {
                // The bottle is thrown while the throw animation shows frame 5.
                if (newFrame == ThrowFrame)
                    ThrowBottle();
            }

            // The bottle moves 350 visual units per second along the throw direction and spins 4π
            // radians per second, two turns, and the sensor follows it.
            _rumBottle.Position += _throwDir * _bottleXSpeed * unscale;
            _rumBottle.Rotation += _rotationSpeed * unscale;
            _bottleSensor.Position = _rumBottle.Position.VisualToWorld();
        }

        void ThrowBottle()
        {
            _bottleIsThrown = true;
            _rumBottle.Alpha = 1;
            _rumBottle.Rotation = _initialRotation;
            // The bottle starts at the throw sprite's top-left corner plus the hand offset.
            _rumBottle.Position = _throwAnim.Position - _throwAnim.Origin + _bottleThrowPos;

            //  This update is needed otherwise the sensor body will remain in the old position while the
            //  bottle's sprite will reach a valid position(after the following game loop's iteration)
            _bottleSensor.Position = _rumBottle.Position.VisualToWorld();
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);

            if (_idle)
                _idleAnim.Draw(time);
            else
                _throwAnim.Draw(time);

            if (_bottleIsThrown)
                _rumBottle.Draw(time);
        }

        public override List<Vector2> ExplosionsPositions
        {
            get
            {
                // Explosions are placed at the centre of the idle sprite.
                return new List<Vector2> { CenterOfSprite(_idleAnim) };
            }
        }
    }
}
