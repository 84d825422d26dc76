/*
 * Builds a floating panda from an animated head body, a wheeled lower body joined to the head by a
 * limited revolute joint, and a static sensor circle that follows the head. The lower body is
 * inserted at index 0 and the sensor is appended last, so Bodies holds body, head, sensor in that
 * order. BgRenderElements holds the body sprite before the head sprite. Update floats the head,
 * holds the lower body to its sprite while going down and lets physics drive it while going up. A
 * sensor hit while the super ninja chicken effect is active makes the panda explode.
 */
using System.Linq;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Ninja
{
    class Panda : DestructibleObstacle, IChickenHitterFloater
    {
        /// <summary>
        /// 200 visual units converted to world units.
        /// </summary>
        static readonly float Velocity = 200.ToWorld();
        const int LostPointsOnDestruction = 200;

        /// <summary>
        /// These index-based accessors rely on the insertion order in Init; inserting or appending
        /// another body or sprite earlier would shift them.
        /// </summary>
        Body PandaHead { get { return Bodies[1]; } }
        Body PandaBody { get { return Bodies[0]; } }
        Body PandaSensor { get { return Bodies[2]; } }

        RenderElement2D PandaHeadSprite { get { return BgRenderElements[1]; } }
        RenderElement2D PandaBodySprite { get { return BgRenderElements[0]; } }

        bool _goingUp;
        bool _destroyed;

        public override void Init()
        {
            base.Init();
            FirstAresRotation = 0;
            SetupAsAnimatedSpriteIlo(
                3,
                1,
                3,
                12,
                default(Vector2),
                0,
                FloaterMethods.ConfigBodyDef,
                FloaterMethods.ConfigFixtureDef, false);
            // Inserting the lower body and its sprite at index 0 moves the head to index 1, which
            // PandaHead and PandaHeadSprite read.
            CreateBodyAndLinkToHead();
            _goingUp = false;
            // The sensor is created after the lower body because it is sized from PandaBodySprite.
            CreateChickenSensor();

            PandaHead.SetFixedRotation(true);

            // The head and lower body get this obstacle as user data; the sensor body does not.
            Bodies[0].SetUserData(this);
            Bodies[1].SetUserData(this);
        }

        void CreateBodyAndLinkToHead()
        {
            var premiseBodySprite = Factory.SpriteSheet.GetSprite("PandaBody");
            premiseBodySprite.Origin = new Vector2(premiseBodySprite.UnscaledSize.X/2, 0);
            BgRenderElements.Insert(0, premiseBodySprite);
            var bodyDef = new BodyDef();
            bodyDef = FloaterMethods.ConfigBodyDef(bodyDef);
            bodyDef.fixedRotation = false;

            // Two wheels, each about 18.9% of the sprite width in radius, sit side by side and
            // touch at the wheel node.
            var wheelRadius = (0.18874644f*premiseBodySprite.Size.X).ToWorld();
            var centerX = 0.50427353f*premiseBodySprite.Size.X;
            // The wheel node lies near the horizontal centre and half-way down; e.g. a 200 by 300
            // sprite with origin (100, 0) gives (100.85 - 100, 150 - 0) = (0.85, 150) visual units
            // before conversion.
            var wheelsNodePonctual = new Vector2(centerX - premiseBodySprite.Origin.X, premiseBodySprite.Size.Y/2 - premiseBodySprite.Origin.Y).VisualToWorld();
            var leftWheelPos = wheelsNodePonctual - new Vector2(wheelRadius, 0);
            var rightWheelPos = wheelsNodePonctual + new Vector2(wheelRadius, 0);

            var leftFixDef = new FixtureDef
                         {
                             isSensor = false,
                             restitution = 1,
                             shape =
                                 new CircleShape
                                 {
                                     _p = leftWheelPos,
                                     _radius = wheelRadius
                                 },
                             friction = 0.1f,
                             density = 0.5f,
                         };
            var rightFixDef = new FixtureDef
                         {
                             isSensor = false,
                             restitution = 1,
                             shape =
                                 new CircleShape
                                 {
                                     _p = rightWheelPos,
                                     _radius = wheelRadius
                                 },
                             friction = 0.1f,
                             density = 0.5f,
                         };

            var screen = GameComponents.Instance.GameplayScreen;
            var world = screen.World;
            var body = world.CreateBody(bodyDef);
            Bodies.Insert(0, body);
            body.CreateFixture(leftFixDef);
            body.CreateFixture(rightFixDef);
            body.Position = PandaHead.Position;
            premiseBodySprite.Position = body.Position.WorldToVisual();

            MassData mass;
            body.GetMassData(out mass);
            // The rotational inertia is raised to 2.5 times its computed value, so the lower body
            // turns more slowly under the same torque.
            mass.I = body.GetInertia() * 2.5f;
            body.SetMassData(ref mass);


            var revJointDef = new RevoluteJointDef();
            // The joint anchors at the head's world centre; collideConnected false stops the head
            // and body colliding with each other.
            revJointDef.Initialize(PandaHead, PandaBody, PandaHead.GetWorldCenter());
            revJointDef.bodyA = PandaHead;
            revJointDef.bodyB = PandaBody;
            revJointDef.collideConnected = false;
            revJointDef.userData = this;
            // The swing is limited to ±π/6, that is ±30 degrees.
            revJointDef.lowerAngle = -MathHelper.PiOver2/3;
            revJointDef.upperAngle = MathHelper.PiOver2/3;
            revJointDef.enableLimit = true;
            var revJoint = world.CreateJoint(revJointDef);
            Joints.Add(revJoint);
        }

        void CreateChickenSensor()
        {
            var bodyDef = new BodyDef();
            bodyDef.fixedRotation = true;
            bodyDef.type = BodyType.Static;

            var fixtureDef = new FixtureDef { isSensor = true };
            var circle = new CircleShape();
            var offsetX = 0.4854369f*PandaBodySprite.Size.X;
            var offsetY = 0.1f*PandaBodySprite.Size.Y;
            // The sensor centre sits about 48.5% across the body sprite from its origin and 10% of
            // its height down, with a radius of three quarters of the body sprite's height.
            circle._p = new Vector2(offsetX - PandaBodySprite.Origin.X, offsetY).VisualToWorld();
            circle._radius = (0.75f*PandaBodySprite.Size.Y).ToWorld();
            fixtureDef.shape = circle;

            var screen = GameComponents.Instance.GameplayScreen;
            var world = screen.World;
            var body = world.CreateBody(bodyDef);
            Bodies.Add(body);
            body.CreateFixture(fixtureDef);
            body.Position = PandaHead.Position;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            // Only sensor contacts count, and only while the panda is not already destroyed;
            // without the super ninja effect a sensor hit does nothing beyond the base handling.
            if (!_destroyed && c.InvolvesBody(PandaSensor))
            {
                if (IsSperja())
                {
                    Explode();
                    RemoveEarly();
                }
            }
        }

        bool IsSperja()
        {
            var cem = GameComponents.Instance.GameplayScreen.CollectibleEffectManager;
            return cem.Effects.Any(ce => ce.Name == EEffect.SuperNinjaChicken);
        }

        public override bool TryDestroyByImpact(EDestructionCause destructionCause, Contact contact)
        {
            // The result is kept so that sensor hits after a successful destruction are ignored.
            _destroyed = base.TryDestroyByImpact(destructionCause, contact);
            return _destroyed;
        }

        protected override void RewardPlayer(EDestructionCause destructionCause)
        {
            // Destruction by SuperNinjaChicken yields -200 points; any other cause looks up its
            // bonus in DestructionBonuses.
            var points = destructionCause == EDestructionCause.SuperNinjaChicken ? -LostPointsOnDestruction : DestructionBonuses[destructionCause];
            var screen = GameComponents.Instance.GameplayScreen;
            // The score popup appears at the first explosion position, or at the placement
            // position when there is none.
            var center = ExplosionsPositions.Count > 0 ? ExplosionsPositions[0] : FirstAresWorldPosition.WorldToVisual();
            screen.ScoreKeeper.GiveBonusScore(points, screen.Camera.WorldToScreen(center));
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // MakeBodyFloat moves the head and updates _goingUp through the ref argument; the
            // phase above 0.5 is passed as a direction flag.
            FloaterMethods.MakeBodyFloat(PandaHeadSprite, Velocity, 3.5f, InitialPhase > 0.5f, ref _goingUp, PandaHead);

            if (!_goingUp)
            {
                // While descending, the lower body is stopped, snapped to its sprite and kept
                // upright.
                var body = PandaBody;
                body.SetLinearVelocity(Vector2.Zero);
                body.Position = PandaBodySprite.Position.VisualToWorld();
                body.Rotation = 0;
            }
            else
            {
                // While ascending, the sprite follows the simulated body instead.
                PandaBodySprite.Position = PandaBody.Position.WorldToVisual();
            }
            PandaBodySprite.Rotation = PandaBody.Rotation;

            // The sensor is static, so it is moved by setting its position directly each frame to
            // stay on the head.
            PandaSensor.Position = PandaHead.Position;
        }
    }
}
