/*
 * Hangs a cow carcass from a fixed pivot so it swings when hit, and on its first hit throws three
 * random collectibles out of the impact point. Init builds the sprite and a dynamic cow body
 * pinned to a static anchor by a revolute joint. OnHit only records the contact and sets a flag,
 * and the next Update performs the launch. Update then keeps the sprite's rotation in step with
 * the swinging body and moves the launched collectibles. When the first of them has faded, all of
 * them are destroyed together.
 */
using System;
using Box2D.XNA;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Sounds;
using Jalnonor.Games.Common.Utils;

namespace Chicken.Obstacles.Butchery
{
    class CowMeat : InLevelObstacle
    {
        /// <summary>
        /// Launched collectibles are created together in one Update and share one lifespan, so they
        /// fade at the same time and are cleared as a group.
        /// </summary>
        private List<CowMeatLaunchedCollectible> _collectibles = new List<CowMeatLaunchedCollectible>(CountLaunchedCollectibles);
        private const int CountLaunchedCollectibles = 3;
        private const float CowGravity = 8.6f;
        /// <summary>
        /// Each launched collectible gets its own X velocity band, indexed by launch order: index 0
        /// goes almost straight up, 1 drifts a little, and 2 flies furthest sideways.
        /// </summary>
        private static readonly float[] XLaunchVelocityMins = new float[] { -0.1f, 0.5f, 2f };
        private static readonly float[] XLaunchVelocityMaxs = new float[] { 0f, 1.5f, 3f };
        /// <summary>
        /// Negated when used, so the collectibles start moving up against the positive-Y gravity.
        /// At 10 against 8.6 they rise for about 1.16 s before falling.
        /// </summary>
        private const float YLaunchVelocity = 10f;

        bool _hasTriggeredEffect;
        private bool _mustLaunchCollectibles;
        Random _random;
        private Vector2 _contactPosition;

        public override void Init()
        {
            BgRenderElements.Add(InLevelObstacle.GetStaticSpriteForAres(Factory.SpriteSheet, FirstAres));
            CreateObstacleBodies();            
            // Seeds from InitialPhase so that a given placement scatters the same way each time. A
            // phase of 0.5 gives a seed of about 1073741823.
            _random = new Random((int)(InitialPhase * int.MaxValue));
        }

        public void CreateObstacleBodies()
        {
            // The callbacks below turn the ares body into a dynamic, non-sensor body so it can
            // swing on the joint.
            Body cowBody = InLevelObstacle.GetStaticSensorBodyForAres(FirstAres, SetBodyDefProps, SetFixtureDefProps);
            cowBody.Rotation = 0;

            Body anchorBody = CreateAnchor();
            Joint j = AnchorTheCow(cowBody, anchorBody);

            // The order matters: OnHit treats Bodies[1] as the anchor and Update reads the swing
            // angle from Bodies[0].
            Bodies.Add(cowBody);
            Bodies.Add(anchorBody);
            Joints.Add(j);
        }

        private Joint AnchorTheCow(Body cowBody, Body anchor)
        {
            RevoluteJointDef rjdef = new RevoluteJointDef();
            rjdef.bodyA = anchor;
            rjdef.bodyB = cowBody;
            rjdef.collideConnected = false;

            return GameComponents.Instance.GameplayScreen.World.CreateJoint(rjdef);
        }

        private Body CreateAnchor()
        {
            BodyDef bdef = new BodyDef();
            bdef.type = BodyType.Static;
            // The pivot sits at the first allocator position, and the cow body rotates around it.
            bdef.position = AllocatorResult[0].WorldPosition;

            Body anchorBody = GameComponents.Instance.GameplayScreen.World.CreateBody(bdef);

            return anchorBody;
        }

        protected TaggedFixtureDef SetFixtureDefProps(TaggedFixtureDef fdef)
        {         
            fdef.FixtureDef.isSensor = false;
            fdef.FixtureDef.density = 0.2f;
            fdef.FixtureDef.friction = 0;
            fdef.FixtureDef.restitution = 0f;
            return fdef;
        }

        protected BodyDef SetBodyDefProps(BodyDef bdef)
        {
            bdef.type = BodyType.Dynamic;
            bdef.angularDamping = 0;
            return bdef;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);

            // Reacts once, and ignores contacts on the anchor. The launch point is the first world
            // manifold point of the contact.
            if(!_hasTriggeredEffect && !c.InvolvesBody(Bodies[1]))
            {
                _hasTriggeredEffect = true;
                // The launch is deferred to Update so that collectibles are not created inside the
                // physics contact callback.
                _mustLaunchCollectibles = true;
                WorldManifold worldMan;
                c.GetWorldManifold(out worldMan);
                _contactPosition = worldMan._points[0];
            }
        }

        private void LaunchCollectibles(Vector2 contactPosition)
        {
            GameplayScreen gpScreen = GameComponents.Instance.GameplayScreen;
            var factories = gpScreen.Experiment.ChunkConfigProducer.CollectibleFactories.Values.ToList();
            
            for (int i = 0; i < CountLaunchedCollectibles; i++)
            {                
                // Each collectible comes from a uniformly random factory, and repeats are allowed.
                CollectibleFactory factory = factories[_random.Next(factories.Count)];
                // Spawned at the obstacle's position, but the wrapper immediately overrides its
                // position with the contact point.
                InLevelCollectible ilc = factory.AddInLevel(FirstAresWorldPosition, BlockModule);

                Vector2 velocity = GetRandomLaunchVelocity(i);
                CowMeatLaunchedCollectible collectible = new CowMeatLaunchedCollectible(ilc, contactPosition, velocity, new Vector2(0, CowGravity));
                _collectibles.Add(collectible);
            }
        }

        private Vector2 GetRandomLaunchVelocity(int index)
        {
            float minX = XLaunchVelocityMins[index];
            float maxX = XLaunchVelocityMaxs[index];
            // Uniform in [min, max). For example, index 1 with NextDouble 0.5 gives 0.5 * 1.0 +
            // 0.5 = 1.0, which becomes -1.0 on a mirrored obstacle.
            float x = (float)_random.NextDouble() * (maxX - minX) + minX;
            if (FirstAresIsInverse)
            {
                x *= -1;
            }

            return new Vector2(x, -YLaunchVelocity);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            // Keeps the drawn carcass aligned with the physics body as it swings.
            FirstBgRenderElement.Rotation = Bodies[0].Rotation;

            if (_mustLaunchCollectibles)
            {
                _mustLaunchCollectibles = false;
                LaunchCollectibles(_contactPosition);
            }

            // Checking only the first collectible is enough because all of them were launched in
            // the same frame with the same lifespan.
            if (_collectibles.Count > 0 && _collectibles[0].FadedAway)
            {
                foreach (var c in _collectibles)
                {
                    c.RemoveAndDestroy();
                }

                _collectibles.Clear();
            }

            foreach (var c in _collectibles)
            {
                c.Update(time);
            }

        }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);

            foreach (var c in _collectibles)
            {
                c.Draw(time);
            }
        }

        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();

            foreach (var c in _collectibles)
            {
                c.RemoveAndDestroy();
            }

            _collectibles.Clear();
        }

    }
}
