/*
 * A mine tied by a revolute joint to a static anchor at its allocated position. Each frame it is
 * pushed by a constant upward force and, every two seconds, by a random sideways force. Touching
 * it kills the chicken and blows it up. Init builds the sprite and bodies, then seeds its random
 * generator from InitialPhase, so the same phase always gives the same sideways pattern.
 * TryDestroyByImpact records whether the base class destroyed the mine. OnHit reads that flag, so
 * a mine already destroyed by impact no longer kills the chicken.
 */
using System;
using Box2D.XNA;
using Chicken.Experiments;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Aquarium
{
    class NavalMine : DestructibleObstacle, IFloater
    {
        GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Applied at the body's center every frame. It is the negated world gravity plus a further
        /// 0.5 along negative Y.
        /// </summary>
        readonly Vector2 _upwardForce = -GameplayScreen.WorldGravity + new Vector2(0, -0.5f);
        const float MaxHorizontalForceIntensity = 25.0f;
        /// <summary>
        /// Each time this interval passes, one horizontal force in the range [-25, 25) is applied
        /// for a single frame only.
        /// </summary>
        readonly TimeSpan HorizontalForceUpdateInterval = TimeSpan.FromSeconds(2);

        Random _random;
        TimeSpan _elapsedTime;
        bool _destroyed;

        public override void Init()
        {
            base.Init();
            BgRenderElements.Add(GetStaticSpriteForAres(Factory.SpriteSheet, FirstAres));
            CreateObstacleBodies();

            // The seed comes from InitialPhase: for example, phase 0.5 gives (int)(0.5 *
            // int.MaxValue) = 1073741823.
            _random = new Random((int)(InitialPhase * int.MaxValue));
            _elapsedTime = TimeSpan.Zero;
        }

        void CreateObstacleBodies()
        {
            // The two callbacks set the definitions to a dynamic, non-sensor body with density
            // 0.2, no friction and no restitution. The rotation is then reset to zero.
            Body mineBody = GetStaticSensorBodyForAres(FirstAres, this.SetBodyDefProps, SetFixtureDefProps);
            mineBody.Rotation = 0.0f;

            Body anchor = CreateAnchor();
            Joint joint = AnchorTheMine(mineBody, anchor);

            // Add
            Bodies.Add(mineBody);
            Bodies.Add(anchor);
            Joints.Add(joint);
        }

        Joint AnchorTheMine(Body mineBody, Body anchor)
        {
            // With collideConnected false, the mine and its static anchor never collide with each
            // other.
            RevoluteJointDef jDef = new RevoluteJointDef
            {
                bodyA = anchor,
                bodyB = mineBody,
                collideConnected = false,
            };
            Joint j = _components.GameplayScreen.World.CreateJoint(jDef);
            return j;
        }

        Body CreateAnchor()
        {
            BodyDef bDef = new BodyDef
            {
                type = BodyType.Static,
                position = AllocatorResult[0].WorldPosition,
            };
            Body ret = _components.GameplayScreen.World.CreateBody(bDef);
            return ret;
        }

        TaggedFixtureDef SetFixtureDefProps(TaggedFixtureDef fdef)
        {
            fdef.FixtureDef.isSensor = false;
            fdef.FixtureDef.density = 0.2f;
            fdef.FixtureDef.friction = 0.0f;
            fdef.FixtureDef.restitution = 0.0f;
            return fdef;
        }

        BodyDef SetBodyDefProps(BodyDef bdef)
        {
            bdef.type = BodyType.Dynamic;
            bdef.angularDamping = 0.0f;
            return bdef;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);

            if (!_destroyed)
            {
                KillChicken();
                BlockModule.Obstacles.Remove(this);
                RemoveAndDestroy();
                this.ExplodeAt(Bodies[0].GetWorldCenter().WorldToVisual());
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            Body body = Bodies[0];

            // Update rotation
            FirstBgRenderElement.Rotation = body.Rotation;

            // Update forces
            body.ApplyForce(_upwardForce, body.GetWorldCenter());

            // Update horizontal force intermittently
            _elapsedTime += time.ElapsedGameTime;
            // The timer is reset to zero rather than reduced by the interval, so any time past two
            // seconds is dropped.
            if (_elapsedTime >= HorizontalForceUpdateInterval)
            {
                _elapsedTime = TimeSpan.Zero;
                float degree = (float)(_random.NextDouble() * 2 * MaxHorizontalForceIntensity - MaxHorizontalForceIntensity);
                body.ApplyForce(new Vector2(degree, 0), body.GetWorldCenter());
            }
        }

        public override bool TryDestroyByImpact(EDestructionCause destructionCause, Contact contact)
        {
            // Kept in _destroyed so that a later OnHit skips killing, removal and the explosion.
            _destroyed = base.TryDestroyByImpact(destructionCause, contact);
            return _destroyed;
        }

        public override System.Collections.Generic.List<Microsoft.Xna.Framework.Vector2> ExplosionsPositions
        {
            get
            {
                return new System.Collections.Generic.List<Vector2>()
                {
                    this.Bodies[0].GetWorldCenter().WorldToVisual(),
                };
            }
        }
    }
}
