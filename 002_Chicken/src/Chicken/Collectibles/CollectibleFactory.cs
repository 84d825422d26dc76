/*
 * Defines the shared base for collectible kinds and a static registry holding one instance per
 * ECollectible, filled in the static constructor. AddInLevel places an item as an
 * InLevelCollectible bound to its factory. When the player touches that item, it calls
 * AffectPlayer and then OnCollected, which plays a sound and raises the static Collected event.
 * ApplyEffect hands an effect to the gameplay screen's effect manager and raises EffectAdded.
 * LoadContent must run before any sprite method, since they all read SpriteSheet.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnonor.Games.Common.Rendering;
using Chicken.Collectibles.Edibles;
using Microsoft.Xna.Framework;
using Chicken.Textures;
using Chicken.Environment;
using System;
using Chicken.Collectibles.Cemetery;
using Chicken.Collectibles.Aquarium;
using Chicken.Effects;

namespace Chicken.Collectibles
{
    public abstract class CollectibleFactory
    {
        public delegate void CollectedHandler(CollectibleFactory collectible);
        /// <summary>
        /// Backing delegate for Collected; it stays null while nothing is subscribed, which
        /// OnCollected checks before invoking.
        /// </summary>
        private static CollectedHandler collitem;
        public static event CollectedHandler Collected
        {
            // Subscribes without a lock: it combines the handler into the last seen delegate and
            // publishes the result with CompareExchange. If another thread changed the field in
            // between, it retries with the newly observed value, so concurrent subscriptions are
            // not lost.
            add
            {
                CollectedHandler handler = collitem;
                CollectedHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CollectedHandler resultHandler = (CollectedHandler)Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref collitem, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            // Same retry loop as add, but with Delegate.Remove; removing a handler that is not
            // subscribed leaves the delegate unchanged.
            remove
            {
                CollectedHandler handler = collitem;
                CollectedHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    CollectedHandler resultHandler = (CollectedHandler)Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref collitem, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }
        public delegate void EffectAddedHandler(CollectibleEffect ce);
        /// <summary>
        /// Backing delegate for EffectAdded, raised from ApplyEffect with the effect just queued.
        /// </summary>
        private static EffectAddedHandler efaddto;
        public static event EffectAddedHandler EffectAdded
        {
            // Uses the same compare-and-swap retry loop as Collected, for both add and remove.
            add
            {
                EffectAddedHandler handler = efaddto;
                EffectAddedHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    EffectAddedHandler resultHandler = (EffectAddedHandler)Delegate.Combine(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref efaddto, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            remove
            {
                EffectAddedHandler handler = efaddto;
                EffectAddedHandler prevHandler;
                do
                {
                    prevHandler = handler;
                    EffectAddedHandler resultHandler = (EffectAddedHandler)Delegate.Remove(prevHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref efaddto, resultHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }
        /// <summary>
        /// Builds a new list from the registry on each call, so changing the list does not change
        /// ByName.
        /// </summary>
        public static List<CollectibleFactory> AllCollectibles
        {
            get { return ByName.Values.ToList(); }
        }
        /// <summary>
        /// Null until LoadContent runs; LoadContent and the sprite helpers below dereference it.
        /// </summary>
        public Chicken.Textures.ISpriteSheet SpriteSheet
        {
            get;
            protected set;
        }
        /// <summary>
        /// Default placement creates a plain InLevelCollectible that points back to this factory.
        /// Factories such as HidingFishFactory override it to wrap the item.
        /// </summary>
        public virtual InLevelCollectible AddInLevel(Vector2 pos, BlockModule bm)
        {
            var ok = new InLevelCollectible() { Collectible = this };
            ok.AddInLevel(pos, bm);
            return ok;
        }
        public virtual bool IsEdible
        {
            get { return false; }
        }
        /// <summary>
        /// Runs once, before the type is first used. The field initializers for ByName, Corn and
        /// InLevelSize have already run by then, so ByName is not null here.
        /// </summary>
        static CollectibleFactory()
        {
            // Each entry is keyed by its Name. Two entries with the same ECollectible make
            // Dictionary.Add throw, which fails the type initializer, and every later use of
            // CollectibleFactory then throws TypeInitializationException.
            var collectibles = new List<CollectibleFactory>() 
            {
                //basic
                new Corn(), 
                new DelayedEffectCollectibleFactory(ECollectible.DeflectionShield, EEffect.DeflectionShield),
                new DelayedEffectCollectibleFactory(ECollectible.SpeedDown, EEffect.SpeedDown),
                new InstantEffectCollectibleFactory(ECollectible.Lantern, EEffect.Lantern),
                new InstantEffectCollectibleFactory(ECollectible.Booze, EEffect.Booze),
                new DelayedEffectCollectibleFactory(ECollectible.CornMagnet, EEffect.CornMagnet),
                new InstantEffectCollectibleFactory(ECollectible.Indestructoid, EEffect.Indestructoid),
                new InstantEffectCollectibleFactory(ECollectible.InvertedControls, EEffect.InvertedControls),
                new RandomCollectible(),
                new InstantEffectCollectibleFactory(ECollectible.Sausage, EEffect.Sausage),
                new DelayedEffectCollectibleFactory(ECollectible.SlowMo, EEffect.SlowMo),
                new DelayedEffectCollectibleFactory(ECollectible.SpeedUp, EEffect.SpeedUp),
                new InstantEffectCollectibleFactory(ECollectible.CornRepellant, EEffect.CornRepellant),
                new InstantEffectCollectibleFactory(ECollectible.DiseasedCorn, EEffect.DiseasedCorn),
                new InstantEffectCollectibleFactory(ECollectible.Poison, EEffect.Poison),
                new InstantEffectCollectibleFactory(ECollectible.Antidote, EEffect.Antidote),
                new InstantEffectCollectibleFactory(ECollectible.ShrinkRay, EEffect.ShrinkRay),
                new InstantEffectCollectibleFactory(ECollectible.BadLuck, EEffect.BadLuck),
                new DelayedEffectCollectibleFactory(ECollectible.Dematerializer, EEffect.Dematerializer),
                new DelayedEffectCollectibleFactory(ECollectible.Nuke, EEffect.Nuke),
                new DelayedEffectCollectibleFactory(ECollectible.EMP, EEffect.EMP),
                new DelayedEffectCollectibleFactory(ECollectible.Adrenaline, EEffect.Adrenaline),
                new InstantEffectCollectibleFactory(ECollectible.CollectibleLiar, EEffect.CollectibleLiar),
                new InstantEffectCollectibleFactory(ECollectible.DebugMode, EEffect.DebugMode),
                new InstantEffectCollectibleFactory(ECollectible.Curse, EEffect.Curse),
                new InstantEffectCollectibleFactory(ECollectible.HypnoChicken, EEffect.HypnoChicken),
                new DelayedEffectCollectibleFactory(ECollectible.Decoy, EEffect.Decoy),
                new TokenCollectibleFactory(ECollectible.Token),
                new NoEffectCollectibleFactory(ECollectible.Bandage),
                new InstantEffectCollectibleFactory(ECollectible.Clone, EEffect.Clone),
                new DelayedEffectCollectibleFactory(ECollectible.Bunker, EEffect.Bunker),
                new InstantEffectCollectibleFactory(ECollectible.MysteryMilitary, EEffect.MysteryMilitary),
                new InstantEffectCollectibleFactory(ECollectible.DrillSergeant, EEffect.DrillSergeant),
                new DelayedEffectCollectibleFactory(ECollectible.HolyCross, EEffect.HolyCross),
                new InstantEffectCollectibleFactory(ECollectible.FrankenCorn, EEffect.FrankenCorn),
                new FrankenCornCorn(),
                new DelayedEffectCollectibleFactory(ECollectible.PowerSwitchToggle, EEffect.PowerSwitchToggle),
                new InstantEffectCollectibleFactory(ECollectible.DeathFinger, EEffect.DeathFinger),
                new DelayedEffectCollectibleFactory(ECollectible.Bathysphere, EEffect.Bathysphere),
                //bubbled (and attached)
                new InstantEffectCollectibleFactory(ECollectible.BubbledCorn, EEffect.BubbledCorn),
                new InstantEffectCollectibleFactory(ECollectible.Shrimp, EEffect.Shrimp),
                new InstantEffectCollectibleFactory(ECollectible.HypnoFish, EEffect.HypnoFish),
                new BubbledCollectibleFactory(ECollectible.BubbledBubbledCorn, ECollectible.BubbledCorn),
                new BubbledCollectibleFactory(ECollectible.BubbledShrimp, ECollectible.Shrimp),
                new BubbledCollectibleFactory(ECollectible.BubbledHypnoFish, ECollectible.HypnoFish),
                new BubbledCollectibleFactory(ECollectible.BubbledSpeedUp, ECollectible.SpeedUp),
                new BubbledCollectibleFactory(ECollectible.BubbledCornCorn, ECollectible.Corn),
                new BubbledCollectibleFactory(ECollectible.BubbledSpeedDown, ECollectible.SpeedDown),
                new BubbledCollectibleFactory(ECollectible.BubbledIndestructoid, ECollectible.Indestructoid),
                new BubbledCollectibleFactory(ECollectible.BubbledToken, ECollectible.Token),
                new BubbledCollectibleFactory(ECollectible.BubbledAntidote, ECollectible.Antidote),
                new BubbledCollectibleFactory(ECollectible.BubbledCornMagnet, ECollectible.CornMagnet),
                new BubbledCollectibleFactory(ECollectible.BubbledBathysphere, ECollectible.Bathysphere),
                new BubbledCollectibleFactory(ECollectible.BubbledDeathFinger, ECollectible.DeathFinger),
                new HidingFishFactory(),
                //ninja
                new InstantEffectCollectibleFactory(ECollectible.NinjaMask, EEffect.NinjaMask),
                new InstantEffectCollectibleFactory(ECollectible.SuperNinjaChicken, EEffect.SuperNinjaChicken),
                new DelayedEffectCollectibleFactory(ECollectible.SmokeCloud, EEffect.SmokeCloud),
                new InstantEffectCollectibleFactory(ECollectible.HypnoSensei, EEffect.HypnoSensei),
                new NoEffectCollectibleFactory(ECollectible.Origami),
            };
            foreach (var c in collectibles)
            {
                ByName.Add(c.Name, c);
            }
        }
        /// <summary>
        /// Set by LoadContent to the sprite named after Name, with no size or origin applied.
        /// </summary>
        public Jalnonor.Games.Common.Rendering.StaticSprite UnlockSprite
        {
            get;
            protected set;
        }
        public abstract bool IsEvil
        {
            get;
        }
        public abstract ECollectible Name
        {
            get;
        }
        /// <summary>
        /// Defaults to InLevelSize, 50 by 50; InLevelCollectible draws the background light at
        /// twice this size.
        /// </summary>
        public virtual Vector2 DesiredSize
        {
            get { return InLevelSize; }
        }

        /// <summary>
        /// Looks up the sprite named by the enum member's text, such as "Corn" for
        /// ECollectible.Corn, and sizes it to DesiredSize.
        /// </summary>
        public StaticSprite InLevelCollectibleSprite()
        {
            var ok = SpriteWithDesiredSizeAndOrigin(DesiredSize, Name.ToString());
            return ok;
        }
        /// <summary>
        /// Centers the origin and scales each axis on its own, so the aspect ratio is not kept. For
        /// example, a 100 by 200 sprite asked to be 50 by 50 gets origin (50, 100) and scale (0.5,
        /// 0.25). A zero dimension in UnscaledSize makes the float division give an infinite scale
        /// on that axis.
        /// </summary>
        public StaticSprite SpriteWithDesiredSizeAndOrigin(Vector2 desiredSize, String name)
        {
            var sprite = SpriteSheet.GetSprite(name);
            var size = sprite.UnscaledSize;
            sprite.Origin = size / 2;
            var desiredscale = desiredSize / size;
            sprite.Scale = desiredscale;
            return sprite;
        }

        /// <summary>
        /// White leaves the sprite's colors as they are when used as a tint;
        /// InLevelCollectible.Draw passes this value.
        /// </summary>
        public virtual Color Tint
        {
            get { return Color.White; }
        }
        /// <summary>
        /// Empty by default. InLevelCollectible calls it on contact with the player, before
        /// OnCollected, passing the game's total time and itself.
        /// </summary>
        public virtual void AffectPlayer(TimeSpan time, InLevelCollectible ilc = null)
        {
        }
        /// <summary>
        /// Plays the sound first, then raises Collected with this factory rather than the in-level
        /// item.
        /// </summary>
        public virtual void OnCollected()
        {
            PlaySounds();
            if (collitem != null)
            {
                collitem(this);
            }
        }

        private void PlaySounds()
        {
            // Corn and FrankenCornCorn share the corn sound, Sausage plays nothing, and every
            // other Name plays the power-up sound.
            switch (Name)
            {
                case ECollectible.Corn:
                case ECollectible.FrankenCornCorn:
                    GameComponents.Instance.Audio.Gameplay.PlaySound(Sounds.GameplaySounds.Corn, false, false);
                    break;
                case ECollectible.Sausage:
                    break;
                default:
                    GameComponents.Instance.Audio.Gameplay.PlaySound(Sounds.GameplaySounds.Powerup, false, false);
                    break;
            }
        }

        /// <summary>
        /// Default in-level size, 50 by 50, that DesiredSize returns unless overridden.
        /// </summary>
        public static readonly Vector2 InLevelSize = Vector2.One * 50;

        /// <summary>
        /// Queues the effect with the gameplay screen's CollectibleEffectManager, then raises
        /// EffectAdded with the same effect object.
        /// </summary>
        public void ApplyEffect(Chicken.Effects.CollectibleEffect e, TimeSpan time, InLevelCollectible ilc)
        {
            GameComponents.Instance.GameplayScreen.CollectibleEffectManager.TryAddEffect(e, false, true);
            if (efaddto != null)
            {
                efaddto(e);
            }
        }
        public static readonly string[] NoClips = new string[0];

        /// <summary>
        /// A single shared zero-length array, so Effects overrides with nothing to report need not
        /// allocate one.
        /// </summary>
        public static readonly EEffect[] NoEffects = new EEffect[]{};
        public abstract EEffect[] Effects
        {
            get;
        }

        /// <summary>
        /// Filled once by the static constructor and read by AllCollectibles; keys are each
        /// factory's Name.
        /// </summary>
        public static Dictionary<ECollectible, CollectibleFactory> ByName = new Dictionary<ECollectible, CollectibleFactory>();

        /// <summary>
        /// Must run before InLevelCollectibleSprite, SpriteWithDesiredSizeAndOrigin or AddInLevel,
        /// which all use SpriteSheet. The sheet must contain a sprite named after Name.
        /// </summary>
        public virtual void LoadContent(ISpriteSheet spriteSheet)
        {
            this.SpriteSheet = spriteSheet;
            UnlockSprite = spriteSheet.GetSprite(Name.ToString());
        }

        /// <summary>
        /// This Corn instance is separate from the one registered in ByName, so comparing the two
        /// by reference gives false.
        /// </summary>
        public static Corn Corn = new Corn();

    }
}
