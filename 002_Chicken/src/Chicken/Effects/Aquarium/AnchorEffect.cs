using System;
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Experiments;
using Chicken.Obstacles;
using Chicken.Obstacles.Data;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Aquarium
{
    /// <summary>
    /// Timed effect that tethers the chicken to a heavy anchor body with a max-distance joint. When
    /// it ends, the joint and anchor are destroyed and an explosion plays at the anchor's last
    /// drawn position.
    /// </summary>
    class AnchorEffect : EffectWithPersistentId, IFloater
    {
        private const float AnchorRotationalInertia = 500;
        private const float AnchorMass = 25;
        private const float MaxJointLength = 7;

        override public EEffect Name
        {
            get { return EEffect.Anchor; }
        }

        private ISpriteSheet _sheet;

        private Body _anchorBody;
        private Joint _joint;
        private bool _createBodyAndJoint;

        private StaticSprite _anchorSprite;
        private StaticSprite _jointSprite;

        override public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _sheet = sheet;
            _anchorSprite = sheet.GetSprite(EObstacle.Anchor.ToString());
            _jointSprite = sheet.GetSprite("Rope");
            _jointSprite.Origin = new Vector2(_jointSprite.UnscaledSize.X / 2, _jointSprite.Origin.Y);
        }

        public override void StartEffect()
        {
            base.StartEffect();
            // Creation is only flagged here and happens in the next Update (see the comment
            // there).
            _createBodyAndJoint = true;
        }

        public override void EndEffect()
        {
            base.EndEffect();

            // Cleared so that a creation still pending cannot happen after the effect has ended.
            _createBodyAndJoint = false;
            World world = _components.GameplayScreen.World;
            // The joint and body may not exist yet if the effect ends before Update has created
            // them.
            if (_joint != null)
                world.DestroyJoint(_joint);
            if (_anchorBody != null)
                world.DestroyBody(_anchorBody);

            ExplodeAt(_anchorSprite.Position);
        }

        private void ExplodeAt(Vector2 explPos)
        {
            var gs = GameComponents.Instance.GameplayScreen;
            // The explosion clip and sound play only when the position is within a 50 margin of
            // the screen.
            if (explPos.IsOnScreen(gs.Camera, 50))
            {
                gs.AnimationsRenderer.AddActiveClip("underwater_explosion", explPos, false, _sheet, "particle_4");
                GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.ExplosionAquarium);
            }
        }

        public override void DrawBehindChicken(Microsoft.Xna.Framework.GameTime time)
        {
            base.DrawBehindChicken(time);
            _jointSprite.Draw(time);
            _anchorSprite.Draw(time);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            var gs = _components.GameplayScreen;
            var testSubject = gs.TestSubject;
            if (_createBodyAndJoint)
            {
                // Joint needs to be created after a physics step has taken place,
                //   which happens when the Affect() method is called (so AFTER this Update method is called..)
                //   so we need to have a flag somewhere to mark that we need to create the joint...
                Body chickenBody = testSubject.Snowman.Body;
                _anchorBody = CreateAnchorBody(chickenBody);
                _joint = CreateJoint(chickenBody, _anchorBody);
                // The origin is set once, at creation time.
                _anchorSprite.Origin = new Vector2(53, 7);

                _createBodyAndJoint = false;
            }
            // While the chicken is alive the sprites follow the anchor body. Once it is dead, the
            // effect asks the manager to remove itself.
            if(!testSubject.IsDead)
            {
                _anchorSprite.Position = _anchorBody.Position.WorldToVisual();
                _anchorSprite.Rotation = _anchorBody.Rotation;

                _anchorSprite.Update(time);
                UpdateJointSprite();
            }
            else
            {
                gs.CollectibleEffectManager.RemoveEffect(gs.EffectsContainer[EEffect.Anchor]);
            }
        }

        private void UpdateJointSprite()
        {
            Vector2 anchorA = _joint.GetAnchorA().WorldToVisual();
            Vector2 anchorB = _joint.GetAnchorB().WorldToVisual();
            Vector2 dist = anchorA - anchorB;

            float ropeLength = dist.Length();

            // Angles the rope so that, drawn from its origin at anchorA, it points at anchorB.
            // With B directly below A the angle is 0, and with B directly left of A it is π/2.
            float ropeRotation =(float)Math.Atan2(dist.X, -dist.Y);
            _jointSprite.Rotation = ropeRotation;

            // Stretches the sprite's unscaled height to the rope length, e.g. a 40 px sprite and a
            // 100 px rope give a scale of 2.5.
            float scaleY = ropeLength / _jointSprite.UnscaledSize.Y;
            _jointSprite.Scale = new Vector2(1, scaleY);

            _jointSprite.Position = anchorA;
        }

        /// <summary>
        /// This method should be called after a physics step has been make (somewhere after
        /// the Affect() method is called). It creates an anchor with
        /// the same position as the chickenBody passed in.
        /// </summary>
        private Body CreateAnchorBody(Body chickenBody)
        {
            var gameplayScreen = _components.GameplayScreen;
            var massData = new MassData() { I = AnchorRotationalInertia, mass = AnchorMass };
            // The anchor is dynamic, free to rotate, and starts at the chicken's position.
            var fixDefDef = new BodyDef()
            {
                type = BodyType.Dynamic,
                bullet = false,
                fixedRotation = false,
                position = chickenBody.Position,
                angularDamping = 0.1f,
                linearDamping = 0.1f,
                userData = this,
            };
            var tfixtureDefs = gameplayScreen.ObstacleFixtureCache.GetFixtureDefs(ObstacleDatas.Instance.ObstaclesData[EObstacle.Anchor.ToString()]);
            Body anchorBody = gameplayScreen.World.CreateBody(fixDefDef);
            foreach (var tfdef in tfixtureDefs)
            {
                tfdef.FixtureDef.density = 1;
                tfdef.FixtureDef.friction = 0;
                tfdef.FixtureDef.isSensor = false;
                tfdef.FixtureDef.restitution = 0;
                var anchorFixture = anchorBody.CreateFixture(tfdef.FixtureDef);
                // Each fixture carries the tag from the obstacle data as its user data.
                anchorFixture.SetUserData(tfdef.Tag);
            }
            // Must come after every CreateFixture call, because adding a fixture with nonzero
            // density resets the body's mass data and would replace these values.
            anchorBody.SetMassData(ref massData);
            return anchorBody;
        }

        /// <summary>
        /// Creates a joint between the two passed in bodies. This will secure the chicken tied to the anchor,
        /// without letting too much wiggle room.
        /// </summary>
        private Joint CreateJoint(Body chickenBody, Body anchorBody)
        {
            var jDef = new MaxDistanceJointDef();
            // Joins the two world centres with a maximum length of MaxJointLength, 7 world units.
            jDef.Initialize(chickenBody, anchorBody, chickenBody.GetWorldCenter(), anchorBody.GetWorldCenter(), MaxJointLength);
            jDef.frequencyHz = 10; // spring frequency of the joint
            jDef.dampingRatio = 0.7f; // this is a damping ratio of the system
            jDef.collideConnected = false; // we don't want anchor to collide with chicken
            Joint joint = (MaxDistanceJoint)_components.GameplayScreen.World.CreateJoint(jDef);

            return joint;
        }

        private GameComponents _components = GameComponents.Instance;
    }
}
