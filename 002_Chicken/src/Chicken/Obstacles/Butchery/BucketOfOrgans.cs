/*
 * Puts a swinging bucket in the level. A body built from the first ares is made dynamic and pinned
 * by a revolute joint to a static anchor body placed at a hook offset, while a separate stand
 * sprite stays fixed. Init builds the bodies and then moves the bucket by the same hook offset.
 * Update copies the bucket body's position and rotation onto its background sprite each frame. The
 * first contact with the bucket raises the static SplashedOrgansOnScreen event, adds the
 * BucketOfOrgans effect and plays the splash sound; later contacts do nothing.
 */
using System.Linq;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Butchery
{
    internal class BucketOfOrgans : InLevelObstacle
    {

        //constants exported from old bodeditor data
        private const float BucketDensity = 0.001f;
        private const float BucketFriction = 0.01f;
        private const float BucketRestitution = 0.1f;
        private const float BucketAngularDamping = 0.5f;

        public delegate void SplashedOrgansOnScreenHandler(BucketOfOrgans sender);
        /// <summary>
        /// Static, so one subscription hears every bucket instance, and each instance raises it at
        /// most once.
        /// </summary>
        public static event SplashedOrgansOnScreenHandler SplashedOrgansOnScreen;

        /// <summary>
        /// Hook offset in visual space relative to the ares position. Init mirrors it with FlipOnX
        /// for an inverted ares and then converts it to world units.
        /// </summary>
        private Vector2 _hookAnchorPoint = new Vector2(65, -8);
        private Vector2 _worldHookAnchorPoint;

        private StaticSprite _standSprite;
        private Body _bucket;

        /// <summary>
        /// Cleared on the first bucket contact, so the splash side effects happen once per bucket.
        /// </summary>
        private bool _stillHazOrgans = true;

        public override void Init()
        {
            BgRenderElements.Add(GetStaticSpriteForAres(Factory.SpriteSheet, FirstAres));
            if(FirstAresIsInverse)
            {
                // This must come before the world conversion below and before
                // CreateObstacleBodies, which places the anchor body using the converted offset.
                _hookAnchorPoint = _hookAnchorPoint.FlipOnX();
            }
            _worldHookAnchorPoint = _hookAnchorPoint.VisualToWorld();
            CreateObstacleBodies();
            _standSprite = Factory.SpriteSheet.GetSprite("BucketStand");
            _standSprite.Origin = new Vector2(FirstAresIsInverse ? 70 : 0, 20);
            if(FirstAresIsInverse)
            {
                _standSprite.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            _standSprite.Position = FirstAresWorldPosition.WorldToVisual();
            // The joint already exists at this point, since CreateObstacleBodies created it. The
            // bucket is moved by the same offset that placed the anchor body.
            _bucket.Position += _worldHookAnchorPoint; 
        }

        public void CreateObstacleBodies()
        {
            // The two callbacks change the helper's defaults: the body becomes dynamic with
            // angular damping, and its fixtures become solid (non-sensor) with the bucket's
            // density, friction and restitution.
            Body bucket = GetStaticSensorBodyForAres(FirstAres, SetBodyDefProps, SetFixtureDefProps);
            Bodies.Add(bucket);

            Body anchor;
            Joint joint;
            AnchorBucket(bucket, out anchor, out joint);
            // The bucket is added first, so Bodies[0] in Update is the bucket.
            Bodies.Add(anchor);

            _bucket = bucket;
            Joints.Add(joint);
        }

        private void AnchorBucket(Body bucket, out Body anchor, out Joint joint)
        {
            BodyDef anchorBodyDef = new BodyDef();
            anchorBodyDef.type = BodyType.Static;
            anchorBodyDef.position = FirstAresWorldPosition + _worldHookAnchorPoint;
            anchor = GameComponents.Instance.GameplayScreen.World.CreateBody(anchorBodyDef);
            RevoluteJointDef jointDef = new RevoluteJointDef
                                                 {
                                                     bodyA = anchor,
                                                     bodyB = bucket,
                                                     collideConnected = false
                                                 };
            joint = GameComponents.Instance.GameplayScreen.World.CreateJoint(jointDef);
        }

        protected TaggedFixtureDef SetFixtureDefProps(TaggedFixtureDef fdef)
        {
            fdef.FixtureDef.isSensor = false;
            fdef.FixtureDef.density = BucketDensity;
            fdef.FixtureDef.friction = BucketFriction;
            fdef.FixtureDef.restitution = BucketRestitution;
            return fdef;
        }

        protected BodyDef SetBodyDefProps(BodyDef bdef)
        {
            bdef.type = BodyType.Dynamic;
            bdef.angularDamping = BucketAngularDamping;
            return bdef;
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            // Contacts with the anchor body are ignored; only the bucket triggers the splash.
            if (c.InvolvesBody(_bucket) && _stillHazOrgans)
            {
                _stillHazOrgans = false;
        
                if (SplashedOrgansOnScreen !=null)
                {
                    SplashedOrgansOnScreen(this);
                }

                GameComponents.Instance.GameplayScreen.CollectibleEffectManager.TryAddEffect(EEffect.BucketOfOrgans);
                GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.OrganSplash, false, false);
            }
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            FirstBgRenderElement.Position = Bodies[0].Position.WorldToVisual();
            FirstBgRenderElement.Rotation = Bodies[0].Rotation;
        }

        public override void DrawBehind(GameTime time)
        {
            // Drawn before base.DrawBehind, so the stand comes first in the draw order.
            _standSprite.Draw(time);
            base.DrawBehind(time);
        }
    }
}
