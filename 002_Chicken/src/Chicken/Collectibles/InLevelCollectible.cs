/*
 * Places one collectible in the level as a static Box2D sensor with a sprite, and turns contact
 * with the player into collection. AddInLevel builds the sprite, an optional rotating background
 * light and the body, and stores itself as the body's user data. A single static BeginContact
 * handler, registered by CreateContactHandlers, maps either fixture back to its
 * InLevelCollectible. On a valid hit, the item applies its factory's effect, leaves its
 * BlockModule's lists and queues its body for removal. It then raises IsBeingRemoved, followed by
 * GotHit.
 */
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using System;
using Chicken.Player;
using Chicken.Screens.Gameplay;

namespace Chicken.Collectibles
{
    public class InLevelCollectible : ThingWithBodyAndSprite
    {
        public delegate void CollectibleHandler(InLevelCollectible sender);
        private CollectibleHandler collitem;
        /// <summary>
        /// Subscribes with the same compare-and-swap retry loop as the other events here, so
        /// concurrent adds and removes are not lost.
        /// </summary>
        public event CollectibleHandler GotHit
        {
            add
            {
                CollectibleHandler handler = collitem;
                CollectibleHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CollectibleHandler resultHandler = (CollectibleHandler)Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref collitem, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            remove
            {
                CollectibleHandler handler = collitem;
                CollectibleHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CollectibleHandler resultHandler =  (CollectibleHandler) Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref collitem, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

        /// <summary>
        /// Static, so a single subscription hears about every item placed by AddInLevel.
        /// </summary>
        private static CollectibleHandler gotInLevel;
        public static event CollectibleHandler GotAddedInLevel
        {
            add
            {
                CollectibleHandler handler = gotInLevel;
                CollectibleHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CollectibleHandler resultHandler = (CollectibleHandler)Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref gotInLevel, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            remove
            {
                CollectibleHandler handler = gotInLevel;
                CollectibleHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CollectibleHandler resultHandler = (CollectibleHandler)Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref gotInLevel, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

        public delegate void IsBeingRemovedHandler(InLevelCollectible coll, bool gotHit);
        private IsBeingRemovedHandler isbeing;
        /// <summary>
        /// Raised on every RemoveAndDestroy call, together with a flag saying whether a player hit
        /// caused it. CollectibleHiddenByFish uses this flag to tell collection apart from plain
        /// removal.
        /// </summary>
        public event IsBeingRemovedHandler IsBeingRemoved
        {
            add
            {
                IsBeingRemovedHandler handler = isbeing;
                IsBeingRemovedHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    IsBeingRemovedHandler resultHandler = (IsBeingRemovedHandler)Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref isbeing, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            remove
            {
                IsBeingRemovedHandler handler = isbeing;
                IsBeingRemovedHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    IsBeingRemovedHandler resultHandler = (IsBeingRemovedHandler)Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref isbeing, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }
        public CollectibleFactory Collectible;
        public BlockModule BlockModule;
        private StaticSprite backgroundlightspr;
        private const float BackgroundAngularVelocity = -MathHelper.PiOver2;
        public StaticSprite BackgroundLightSprite { get { return backgroundlightspr; } }
        /// <summary>
        /// Set once the player has touched the item. It blocks further contact handling and is
        /// passed to IsBeingRemoved.
        /// </summary>
        public bool GotHitWaitingToRemove
        {
            get;
            protected set;
        }

        /// <summary>
        /// pos is in visual coordinates: the sprites get it directly, and the body gets
        /// pos.VisualToWorld().
        /// </summary>
        public virtual void AddInLevel(Vector2 pos, BlockModule module)
        {
            this.BlockModule = module;
            this.CanBeCollected = true;
            //set the sprite
            float width;
            float height;
            GenerateSprite(pos, out width, out height);

            //create the body and set user data
            if (!Collectible.IsEdible)
            {
                // Edible items get no background light, so Draw and Update skip it while it is
                // null.
                GenerateBackgroundLightSprite(pos);
            }
            var complex = GameComponents.Instance;
            // A static sensor body never moves under physics and reports contacts without pushing
            // the player.
            var bodydefinition = new BodyDef { type = BodyType.Static };
            this.Body = complex.GameplayScreen.World.CreateBody(bodydefinition);
            this.Body.Position = pos.VisualToWorld();
            Body.SetUserData(this);
            var fixturedef = new FixtureDef
                                 {
                                     isSensor = true,
                                 };
            var poly = new Box2D.XNA.PolygonShape();
            // Half extents come from the sprite size. For example, a 50 by 50 size gives
            // SetAsBox(0.75, 0.75), which is a 1.5 by 1.5 box.
            poly.SetAsBox(width * 0.03f / 2, height * 0.03f / 2);
            fixturedef.shape = poly;
            this.Body.CreateFixture(fixturedef);


            // Raised last, once the sprite and body both exist.
            if (gotInLevel != null)
            {
                gotInLevel(this);
            }
        }

        private void GenerateBackgroundLightSprite(Vector2 pos)
        {
            // Twice the item's desired size, so 100 by 100 by default. It gets a random starting
            // angle and the laboratory's evil or good contrast color.
            this.backgroundlightspr = Collectible.SpriteWithDesiredSizeAndOrigin(Collectible.DesiredSize*2f, "CollectibleBackgroundLight");
            backgroundlightspr.Position = pos;
            backgroundlightspr.Rotation = RandomHelper.NextFloat(1) * MathHelper.TwoPi;
            var sk = GameComponents.Instance.GameplayScreen;
            var colorcontrast = Collectible.IsEvil? sk.Experiment.LaboratoryRuntimeData.ContrastColorEvil : sk.Experiment.LaboratoryRuntimeData.ContrastColorGood;
            backgroundlightspr.Color = colorcontrast;
        }

        private void GenerateSprite(Vector2 pos, out float width, out float height)
        {
            var sprite = Collectible.InLevelCollectibleSprite();
            sprite.Position = pos;
            var basicrect = sprite.Size;
            width = basicrect.X;
            height = basicrect.Y;
            // Only the base sprite is put in the stack; Draw reads it through Sprite.Value.
            this.Sprite = new ValueStack<ValueItemId, StaticSprite>(sprite);

        }

        /// <summary>
        /// Each call adds another subscription. A duplicate would call ContactHandler twice per
        /// contact, and the GotHitWaitingToRemove check makes the second call return early.
        /// </summary>
        public static void CreateContactHandlers()
        {
            GameComponents.Instance.GameplayScreen.ContactListener.BeginContactEvent += StaticContactHandler;
        }
        
        private static void StaticContactHandler(Contact c)
        {
            // Fixture B is checked only when A's body holds no collectible, so when both bodies
            // hold one, only A's handler runs.
            var sproite = c.GetFixtureA().GetBody().GetUserData() as InLevelCollectible;
            if (sproite != null)
            {
                sproite.ContactHandler(c);
                return;
            }
            sproite = c.GetFixtureB().GetBody().GetUserData() as InLevelCollectible;
            if (sproite != null)
            {
                sproite.ContactHandler(c);
            }
        }
        protected virtual void ContactHandler(Contact c)
        {
            if (!CanBeCollected)
            {
                return;
            }
            if (GotHitWaitingToRemove)
            {
                return;
            }
            var sk = GameComponents.Instance;
            var testSubject = sk.GameplayScreen.TestSubject;
            // Needs this body and the player's Snowman body in the same contact, and the player
            // must not be immaterial; every other contact with this sensor is ignored.
            if (c.InvolvesBody(Body) && c.InvolvesBody(testSubject.Snowman.Body) && !testSubject.IsImmaterial)
            {
                // Set first so that repeated or re-entrant contacts return early, and so that
                // RemoveAndDestroy reports gotHit as true.
                GotHitWaitingToRemove = true;
                Collectible.AffectPlayer(sk.TotalGameTime, this);
                Collectible.OnCollected();
                // Removed from both lists without checking which list holds the item.
                BlockModule.Collectibles.Remove(this);
                BlockModule.Edibles.Remove(this);
                RemoveAndDestroy();
                // GotHit follows IsBeingRemoved, which RemoveAndDestroy has just raised.
                if (collitem != null)
                {
                    collitem(this);
                }
            }
        }

        public virtual void Draw(GameTime time)
        {
            // The body position is in world units. Converting it lets both sprites draw at the
            // same visual point, with the light drawn first.
            var vispos = Position.WorldToVisual();
            if (backgroundlightspr != null)
            {
                Renderer.DrawGraphics(backgroundlightspr, vispos);
            }
            Jalnonor.Games.Common.Rendering.Renderer.DrawGraphics(Sprite.Value, vispos, Collectible.Tint);
        }

        public virtual void Update(GameTime time)
        {
            if (backgroundlightspr != null)
            {
                // Turns the light at -pi/2 rad/s, a quarter turn each second.
                backgroundlightspr.Rotation += BackgroundAngularVelocity*time.ElapsedSeconds();
            }
        }

        /// <summary>
        /// Reads the body, so it throws until AddInLevel has created one; CollectibleHiddenByFish
        /// overrides it to use its wrapped item.
        /// </summary>
        public virtual Vector2 Position
        {
            get
            {
                return Body.Position;
            }
            set
            {
                Body.Position = value;
            }
        }

        /// <summary>
        /// Set true by AddInLevel; while it is false, ContactHandler ignores every contact.
        /// </summary>
        public bool CanBeCollected;

        /// <summary>
        /// The base queues the body at most once, but IsBeingRemoved fires on every call.
        /// </summary>
        public override void RemoveAndDestroy()
        {
            base.RemoveAndDestroy();
            OnBeingRemoved(GotHitWaitingToRemove);
        }

        protected void OnBeingRemoved(bool gotHit)
        {
            if (isbeing != null)
            {
                isbeing(this, gotHit);
            }
        }
    }
}
