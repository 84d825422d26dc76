/*
 * A coil obstacle whose lightning beam, an animated sprite with a matching static sensor body,
 * spins while electricity is on. Any hit while power is on kills the chicken. Power state and the
 * wire connection point come from an ElectricityState. The initial phase sets the starting angle,
 * and the beam rotates only while powered.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Sounds;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using GuidRetriever;
using Microsoft.Xna.Framework;
using global::Chicken.Textures;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Physics
{
    internal class TeslaCoil : InLevelObstacle, IElectricityBased
    {
        private static readonly Vector2 TipOffset = new Vector2(34, 12);
        private static readonly Vector2 LightningBaseOffset = new Vector2(21, 154);
        private static readonly float LightningWidth = Box2DExtensions.ToWorld(23);
        private const float RadiansPerSecond = 0.45f;

        private AnimatedSprite _lightning;
        private Body _lightningBody;
        private ElectricityState _electricityState;
        private float _rotation;
        private bool _leftToRightRotation;

        public override void Init()
        {
            _electricityState = new ElectricityState(this);
            SetupAsStaticSpriteIlo(null, null, true);
            // Phases up to 0.5 are doubled and later ones have 0.5 taken off. For example, 0.25
            // becomes 0.5 and gives a rotation of -π, while 0.8 becomes 0.3 and gives 0.6π.
            _leftToRightRotation = InitialPhase <= 0.5f;
            if (_leftToRightRotation)
            {
                InitialPhase *= 2;
            }
            else
            {
                InitialPhase -= 0.5f;
            }
            _rotation = _leftToRightRotation ? -InitialPhase * 2 * MathHelper.Pi : InitialPhase * 2 * MathHelper.Pi;
            // The lightning sprite must exist first, because the body takes its frame size and
            // position from it.
            _lightning = CreateLightningAnimation(Factory.SpriteSheet);
            _lightningBody = CreateLightningBody();
        }

        private Body CreateLightningBody()
        {
            BodyDef bd = new BodyDef();
            bd.type = BodyType.kStaticBody;
            bd.fixedRotation = false;
            bd.userData = this;
            Body body = GameComponents.Instance.GameplayScreen.World.CreateBody(bd);

            FixtureDef fd = new FixtureDef();
            fd.isSensor = true;
            PolygonShape ps = new PolygonShape();
            float hh = _lightning.CurrentAnimation.Animation.FrameSize.Y.ToWorld() / 2;
            // In body coordinates the box spans Y from -LightningBaseOffset.Y up to that plus one
            // frame height, so it covers the sprite drawn from its base pivot.
            ps.SetAsBox(LightningWidth / 2, hh, new Vector2(0, -LightningBaseOffset.Y.ToWorld() + hh), 0);
            fd.shape = ps;

            body.CreateFixture(fd);
            body.Position = _lightning.Position.VisualToWorld();
            // Registered with the obstacle's other bodies and given the sprite's starting angle.
            Bodies.Add(body);
            body.Rotation = _rotation;

            return body;
        }

        private AnimatedSprite CreateLightningAnimation(ISpriteSheet sheet)
        {
            Texture2D tex = sheet.GetTexture("TeslaLightning");
            Rectangle asR = sheet.GetRectangle("TeslaLightning");
            var settings = new AnimationSettings(3, 1, 3, 12, 0, Vector2.Zero, asR, 0);
            var animation = new Animation(tex, settings);
            var state = new AnimationState(animation);
            AnimatedSprite lightning = new AnimatedSprite();
            lightning.LoadContent(state);
            lightning.Update(0);
            lightning.Origin = LightningBaseOffset;
            // The beam's pivot is the base sprite's top-left corner (Position minus Origin) plus
            // TipOffset.
            lightning.Position = FirstBgRenderElement.Position + TipOffset - FirstBgRenderElement.Origin;
            lightning.Rotation = _rotation;
            lightning.Loopable = true;

            return lightning;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            if (_electricityState.IsElectricityOn)
                KillChicken();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // While unpowered the beam neither animates nor turns, and it resumes from the angle
            // it stopped at.
            if (!_electricityState.IsElectricityOn)
                return;

            _lightning.Update(time);

            float s = (float)time.ElapsedGameTime.TotalSeconds;
            // At 60 fps a frame adds about 0.0075 rad, and a full turn takes about 14 s.
            float radians = RadiansPerSecond * s;

            _rotation += radians;

            // The sensor and the sprite are given the same angle, so hits match what is drawn.
            _lightningBody.Rotation = _lightning.Rotation = _rotation;
        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            if (_electricityState.IsElectricityOn && _lightning != null)
                _lightning.Draw(time);
        }

        #region IElectricityBased Members

        public bool IsElectricityOn
        {
            get { return _electricityState.IsElectricityOn; }
            set { _electricityState.IsElectricityOn = value; }
        }

        public Vector2 WireConnectionPoint
        {
            get { return _electricityState.WireConnectionPoint; }
        }

        public void DisableElectricityPermanently()
        {
            _electricityState.DisableElectricityPermanently();
        }

        #endregion
    }
}
