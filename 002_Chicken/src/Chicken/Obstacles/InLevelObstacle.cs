/*
 * Serves as the base for obstacles placed in a level from allocator results. AddInLevel stores the
 * allocator results, block module and phase, creates empty body, joint and render-element lists,
 * calls the subclass Init to fill them, and then subscribes to the gameplay contact listener. A
 * chicken contact with one of the obstacle's bodies raises the static ObstacleHit event and calls
 * OnHit unless SupressOnHit says otherwise; a repeated fixture within one frame is ignored. Update
 * clears that per-frame guard and updates the render elements, and the two draw methods render the
 * background and foreground lists. The static helpers build sprites, animations and static sensor
 * bodies from an allocator result's texture, wall anchor, position, rotation and inversion.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Environment;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Factories;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Obstacles
{
    public abstract class InLevelObstacle : IAudioEmitter, IComponent
    {
        /// <summary>
        /// Used only to reach the current content manager in SetupAsAnimatedClip; the other members
        /// read GameComponents.Instance directly.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Must be set before AddInLevel, because the setup helpers called from Init read
        /// Factory.SpriteSheet.
        /// </summary>
        public ObstacleFactory Factory;
        /// <summary>
        /// Every FirstAres member reads element 0, so the array needs at least one element.
        /// </summary>
        public AllocatorResult[] AllocatorResult { get; protected set; }
        public EObstacle Name;

        /// <summary>
        /// Set by AddInLevel. RemoveEarly and DestructibleObstacle.TryDestroy remove this obstacle
        /// from its Obstacles list.
        /// </summary>
        protected BlockModule BlockModule { get; set; }
        public List<Body> Bodies { get; protected set; }
        public List<Joint> Joints { get; protected set; }
        public List<RenderElement2D> BgRenderElements { get; protected set; }
        public List<RenderElement2D> FgRenderElements { get; protected set; }

        /// <summary>
        /// Called by AddInLevel after the lists exist and before contacts are listened to.
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// Raised at the start of RemoveAndDestroy, while the bodies are still in Bodies.
        /// </summary>
        public event Action<InLevelObstacle> IsBeingRemoved;

        public class ObstacleHitEventArgs : EventArgs
        {
            public InLevelObstacle InLevelObstacle;
            public Contact Contact;
        }

        /// <summary>
        /// Raised for every chicken contact that passes the repeat check, even when OnHit is
        /// suppressed.
        /// </summary>
        public static event EventHandler<ObstacleHitEventArgs> ObstacleHit;

        public float InitialPhase;

        public virtual void AddInLevel(AllocatorResult[] ares, BlockModule bm, float phase)
        {
            AllocatorResult = ares;
            BlockModule = bm;
            InitialPhase = phase;
            Bodies = new List<Body>();
            Joints = new List<Joint>();
            FgRenderElements = new List<RenderElement2D>();
            BgRenderElements = new List<RenderElement2D>();
            // Init must come after the list creation because the setup helpers add to these lists.
            // Subscribing afterwards means contacts are only checked once the bodies exist.
            Init();

            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent += ContactListener_BeginContactEvent;
        }

        protected virtual void OnHit(Contact c)
        {
        }

        private void ContactListener_BeginContactEvent(Contact c)
        {
            OnBeginContactEvent(c);
        }

        private Fixture _lastChickenHittingFixture;

        protected void OnBeginContactEvent(Contact c)
        {
            if (c.InvolvesBodies(Bodies) && c.IsChickenContact(GameComponents.Instance))
            {
                // Ignores a further contact in the same frame that involves the obstacle fixture
                // already recorded, for example when several chicken fixtures touch it at once.
                if (_lastChickenHittingFixture != null && c.InvolvesFixture(_lastChickenHittingFixture))
                {
                    return;
                }

                // Records this obstacle's own fixture in the contact: A if A's body belongs to
                // Bodies, otherwise B.
                _lastChickenHittingFixture = Bodies.Contains(c.GetFixtureA().GetBody()) ? c.GetFixtureA() : c.GetFixtureB();

                if (ObstacleHit != null)
                {
                    ObstacleHit(this, new ObstacleHitEventArgs
                                          {
                                              InLevelObstacle = this,
                                              Contact = c
                                          });
                }

                if (!SupressOnHit())
                {
                    OnHit(c);
                }
            }
        }

        protected virtual bool SupressOnHit()
        {
            return false;
        }

        public virtual void Update(GameTime time)
        {
            // Clearing the recorded fixture each frame lets the next frame's contacts count again;
            // if Update is not called, repeated hits on that fixture stay ignored.
            _lastChickenHittingFixture = null;
            UpdateRenderElements(time);
        }

        protected virtual void UpdateRenderElements(GameTime time)
        {
            foreach (RenderElement2D re in BgRenderElements)
            {
                re.Update(time);
            }

            foreach (RenderElement2D re in FgRenderElements)
            {
                re.Update(time);
            }
        }

        /// <summary>
        /// Background elements are drawn here, behind the chicken; foreground elements are drawn by
        /// DrawInFrontOfChicken.
        /// </summary>
        public virtual void DrawBehind(GameTime time)
        {
            foreach (var re in BgRenderElements)
            {
                re.Draw(time);
            }
        }

        public virtual void DrawInFrontOfChicken(GameTime time)
        {
            foreach (var re in FgRenderElements)
            {
                re.Draw(time);
            }
        }

        public virtual void KillChicken()
        {
            // Passes the obstacle's Name as text together with the obstacle itself.
            GameComponents.Instance.GameplayScreen.TestSubject.KillChicken(Name.ToString(), this);
        }

        public virtual void RemoveEarly()
        {
            // Does the same two steps as DestructibleObstacle.TryDestroy, in the opposite order,
            // with no explosion or reward.
            BlockModule.Obstacles.Remove(this);
            RemoveAndDestroy();
        }

        /// <summary>
        /// Bodies and joints are only queued on the screen for removal, not destroyed here, and the
        /// Bodies and Joints lists keep their contents.
        /// </summary>
        public virtual void RemoveAndDestroy()
        {
            if (IsBeingRemoved != null)
            {
                IsBeingRemoved(this);
            }

            var screen = GameComponents.Instance.GameplayScreen;
            screen.ContactListener.BeginContactEvent -= ContactListener_BeginContactEvent;
            foreach (var body in Bodies)
            {
                screen.BodiesToBeRemoved.Add(body);
            }
            foreach (var joint in Joints)
            {
                screen.JointsToBeRemoved.Add(joint);
            }
        }

        /// <summary>
        /// Adds the sprite to the background list and, unless noBody is set, a static sensor body
        /// built with the optional config functions.
        /// </summary>
        protected StaticSprite SetupAsStaticSpriteIlo(Func<BodyDef, BodyDef> bodyDefConfigFunc = null,
            Func<TaggedFixtureDef, TaggedFixtureDef> fDefConfigFunc = null, bool noBody = false)
        {
            var sprite = GetStaticSpriteForAres(Factory.SpriteSheet, FirstAres);
            BgRenderElements.Add(sprite);
            if (!noBody)
            {
                Bodies.Add(GetStaticSensorBodyForAres(FirstAres, bodyDefConfigFunc, fDefConfigFunc));
            }
            return sprite;
        }

        /// <summary>
        /// An animated sprite that plays every frame of its cols x rows sheet at 12 frames a second.
        /// </summary>
        protected AnimatedSprite SetupAsAnimatedSpriteIlo(int cols, int rows)
        {
            return SetupAsAnimatedSpriteIlo(cols, rows, cols * rows, 12);
        }

        /// <summary>
        /// Offset and padding go into the AnimationSettings. The body is built the same way as for
        /// static sprites.
        /// </summary>
        protected AnimatedSprite SetupAsAnimatedSpriteIlo(int cols, int rows, int count, int framerate, 
            Vector2 offset = default(Vector2), int padding = 0,
            Func<BodyDef, BodyDef> bodyDefConfigFunc = null, Func<TaggedFixtureDef, TaggedFixtureDef> fDefConfigFunc = null,
            bool noBody = false)
        {
            var sprite = GetAnimatedSpriteForAres(Factory.SpriteSheet, FirstAres, cols, rows, count, framerate, offset, padding);
            BgRenderElements.Add(sprite);
            if (!noBody)
            {
                Bodies.Add(GetStaticSensorBodyForAres(FirstAres, bodyDefConfigFunc, fDefConfigFunc));
            }
            return sprite;
        }

        protected AnimatedClip SetupAsAnimatedClip(string motionPath, string aTextureName, float time = 0,
            Func<BodyDef, BodyDef> bodyDefConfigFunc = null, Func<TaggedFixtureDef, TaggedFixtureDef> fDefConfigFunc = null,
            bool noBody = false)
        {
            // Loads the motion clip through the current content manager.
            var aClip = _components.CurrentContentManager.Load<AnimationClip>(motionPath);

            var ac = new AnimatedClip();
            ac.LoadContent(Factory.SpriteSheet, aClip, aTextureName, time);
            ac.Rotation = FirstAresRotation;
            // Unlike the sprite helpers, this clip uses a zero origin rather than the wall anchor.
            ac.Origin = Vector2.Zero;
            ac.Position = FirstAresWorldPosition.WorldToVisual();
            if (FirstAresIsInverse)
            {
                ac.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            BgRenderElements.Add(ac);
            if (!noBody)
            {
                Bodies.Add(GetStaticSensorBodyForAres(FirstAres, bodyDefConfigFunc, fDefConfigFunc));
            }
            return ac;
        }

        /// <summary>
        /// Throws if no foreground element has been added; FirstBgRenderElement behaves the same
        /// for the background list.
        /// </summary>
        protected RenderElement2D FirstFgRenderElement
        {
            get { return FgRenderElements[0]; }
        }

        protected RenderElement2D FirstBgRenderElement
        {
            get { return BgRenderElements[0]; }
        }

        public AllocatorResult FirstAres
        {
            get { return AllocatorResult[0]; }
        }
        /// <summary>
        /// The setters write into AllocatorResult[0] itself, so every FirstAres reader sees the new
        /// value.
        /// </summary>
        public virtual Vector2 FirstAresWorldPosition
        {
            get { return AllocatorResult[0].WorldPosition; }
            protected set { AllocatorResult[0].WorldPosition = value; }
        }
        public Vector2 FirstAresWorldOrigin
        {
            // The wall anchor is kept in visual coordinates and converted to world coordinates
            // here.
            get { return FirstAresVisualOrigin.VisualToWorld(); }
        }
        public Vector2 FirstAresVisualOrigin
        {
            get { return AllocatorResult[0].ObstacleData.WallAnchor; }
        }
        public virtual bool FirstAresIsInverse
        {
            get { return AllocatorResult[0].IsInverse; }
            protected set { AllocatorResult[0].IsInverse = value; }
        }
        public virtual float FirstAresRotation
        {
            get { return AllocatorResult[0].Rotation; }
            protected set { AllocatorResult[0].Rotation = value; }
        }

        public virtual Vector2 VisualEffectsOrigin
        {
            get { return FirstAresWorldPosition.WorldToVisual(); }
        }

        public static AnimatedSprite GetAnimatedSpriteForAres(ISpriteSheet sheet, AllocatorResult ares,
            int cols, int rows, int count, int framerate, Vector2 offset = default(Vector2), int padding = 0)
        {
            // The source rectangle is the sheet rectangle of the first texture.
            var animSettings = new AnimationSettings(
                cols, rows, count, framerate, 0, offset,
                DefaultRectangleForAres(sheet, ares),
                padding);

            return CreateAnimation(sheet, ares, animSettings);
        }

        public static Rectangle DefaultRectangleForAres(ISpriteSheet sheet, AllocatorResult ares)
        {
            // Only the first texture key of the obstacle data is used.
            var texKey = ares.ObstacleData.Textures[0];
            return sheet.GetRectangle(texKey);
        }

        public static AnimatedSprite CreateAnimation(ISpriteSheet sheet, AllocatorResult ares, AnimationSettings animSettings)
        {
            var animationTexture = sheet.GetTexture(ares.ObstacleData.Textures[0]);
            return CreateAnimation(ares, ref animSettings, animationTexture);
        }

        public static AnimatedSprite CreateAnimation(AllocatorResult ares, ref AnimationSettings animSettings, Texture2D animationTexture)
        {
            var sprite = new AnimatedSprite();
            if (ares.IsInverse)
            {
                sprite.SpriteEffects = SpriteEffects.FlipHorizontally;
            }
            var animation = new Animation(animationTexture, animSettings);
            var state = new AnimationState(animation);
            sprite.LoadContent(state);

            // anchor point is in visual coordinates with default orientation
            Vector2 anchor = ares.ObstacleData.WallAnchor;
            if (ares.IsInverse)
            {
                // Flipping mirrors the image inside its frame, so the anchor X is mirrored too:
                // with a frame width of 64, an anchor X of 10 becomes 54. Y is unchanged.
                anchor.X = animation.FrameSize.X - anchor.X;
            }
            sprite.Origin = anchor;
            sprite.Position = ares.WorldPosition.WorldToVisual();
            sprite.Rotation = ares.Rotation;

            // Starts the animation at frame 0 and updates it with zero time, so it begins from its
            // first frame.
            sprite.CurrentAnimation.Reset(0);
            sprite.Update(0);

            return sprite;
        }

        public static StaticSprite GetStaticSpriteForAres(ISpriteSheet spriteSheet, AllocatorResult ares)
        {
            string assetName = ares.ObstacleData.Textures[0];
            StaticSprite sprite = spriteSheet.GetSprite(assetName);

            // anchor point is in visual coordinates with default orientation
            Vector2 anchor = ares.ObstacleData.WallAnchor;
            if (ares.IsInverse)
            {
                sprite.SpriteEffects = SpriteEffects.FlipHorizontally;
                // Mirrors the anchor X against the unscaled sprite width, just as CreateAnimation
                // does with the frame width.
                anchor = new Vector2(sprite.UnscaledSize.X - anchor.X, anchor.Y);
            }

            sprite.Position = ares.WorldPosition.WorldToVisual();
            sprite.Rotation = ares.Rotation;
            sprite.Origin = anchor;

            return sprite;
        }

        public static Body GetStaticSensorBodyForAres(AllocatorResult ares, 
            Func<BodyDef, BodyDef> bodyDefConfigFunc = null,
            Func<TaggedFixtureDef, TaggedFixtureDef> fDefConfigFunc = null)
        {
            // Fixture definitions for this allocator result come from the gameplay screen's
            // fixture cache.
            var fixtures = GameComponents.Instance.GameplayScreen.ObstacleFixtureCache.GetFixtureDefs(ares);
            var body = CreateStaticSensorBody(ares, fixtures, bodyDefConfigFunc, fDefConfigFunc);
            // Rotation is applied inside CreateStaticSensorBody; the position is set here
            // afterwards.
            body.Position = ares.WorldPosition;

            return body;
        }

        public static Body CreateStaticSensorBody(AllocatorResult ares, IEnumerable<TaggedFixtureDef> fixtures,
            Func<BodyDef, BodyDef> bodyDefConfigFunc, Func<TaggedFixtureDef, TaggedFixtureDef> fDefConfigFunc)
        {
            var bdef = new BodyDef { type = BodyType.Static };

            if (bodyDefConfigFunc != null)
            {
                // The config function may replace or change the definition, including its static
                // type.
                bdef = bodyDefConfigFunc(bdef);
            }

            var body = GameComponents.Instance.GameplayScreen.World.CreateBody(bdef);
            body.Rotation = ares.Rotation;
            // The body's user data is the allocator result, and each fixture's user data is its
            // tag.
            body.SetUserData(ares);

            foreach (var fixture in fixtures)
            {
                // Set before fDefConfigFunc runs, so the config function sees a sensor definition
                // and can change it.
                fixture.FixtureDef.isSensor = true;

                var modFixture = fDefConfigFunc != null ? fDefConfigFunc(fixture) : fixture;

                var bodyFixture = body.CreateFixture(modFixture.FixtureDef);
                bodyFixture.SetUserData(modFixture.Tag);
            }

            return body;
        }

        #region IAudioEmitter Members
        /// <summary>
        /// The emitter sits at the first allocator position in visual coordinates with z 0, faces
        /// forward and does not move.
        /// </summary>
        public Vector3 AudioEmitterPosition => new Vector3(FirstAresWorldPosition.WorldToVisual(), 0);
        public Vector3 AudioEmitterForward => Vector3.Forward;
        public Vector3 AudioEmitterUp => Vector3.Up;
        public Vector3 AudioEmitterVelocity => Vector3.Zero;
        #endregion
    }
}
