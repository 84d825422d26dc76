/*
 * Base class for collectible effects, timed or instant. ByName maps each EEffect to a factory, so
 * every lookup builds a fresh instance. The usual order is LoadContent to receive the sprite
 * sheet, then StartEffect to set RemainingTime from Duration and start sounds, then the per-frame
 * Update and Draw hooks, and finally EndEffect, which stops the looping sound and sets
 * CanBeRemoved for the owner. DoubleEffect refreshes an effect that is already running. This class
 * sets RemainingTime but never decrements it.
 */
using System;
using System.Collections.Generic;
using Chicken.Effects.Aquarium;
using Chicken.Effects.Butchery;
using Chicken.Effects.Cemetery;
using Chicken.Effects.Common;
using Chicken.Effects.Military;
using Chicken.Effects.Ninja;
using Chicken.Effects.Physics;
using Chicken.Sounds;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Sound;
using Microsoft.Xna.Framework;

namespace Chicken.Effects
{
    public abstract class CollectibleEffect
    {
        /// <summary>
        /// Factories rather than shared instances, so no state is carried from one activation to
        /// the next. An EEffect with no entry here has no way to be created through this table.
        /// </summary>
        public static Dictionary<EEffect, Func<CollectibleEffect>> ByName =

            new Dictionary<EEffect, Func<CollectibleEffect>>()
            {
                { EEffect.InvertedControls, () => new InvertedControlsEffect() },
                { EEffect.Lantern, () => new LanternEffect() },
                { EEffect.Fire, () => new FireEffect() },
                { EEffect.Booze, () => new BoozeEffect() },
                { EEffect.Sausage, () => new SausageEffect() },
                { EEffect.SlowMo, () => new SlowMotionEffect() },
                { EEffect.SpeedUp, () => new SpeedUpEffect() },
                { EEffect.CornMagnet, () => new CornMagnetEffect() },
                { EEffect.Water, () => new WaterEffect() },
                { EEffect.SpeedDown, () => new SpeedDownEffect() },
                { EEffect.Indestructoid, () => new IndestructoidEffect() },
                { EEffect.DeflectionShield, () => new DeflectionShield() },
                { EEffect.CornRepellant, () => new CornRepellantEffect() },
                { EEffect.DiseasedCorn, () => new DiseasedCornEffect() },
                { EEffect.Frozen, () => new FrozenEffect() },
                { EEffect.Poison, () => new PoisonEffect() },
                { EEffect.Antidote, () => new AntidoteEffect() },
                { EEffect.ShrinkRay, () => new ShrinkRayEffect() },
                { EEffect.Dematerializer, () => new DematerializerEffect() },
                { EEffect.BadLuck, () => new BadLuckEffect() },
                { EEffect.Nuke, () => new NukeEffect() },
                { EEffect.EMP, () => new EMPEffect() },
                { EEffect.Adrenaline, () => new AdrenalineEffect() },
                { EEffect.CollectibleLiar, () => new CollectibleLiarEffect() },
                { EEffect.Decoy, () => new DecoyEffect() },
                { EEffect.Clone, () => new CloneEffect() },
                { EEffect.Curse, () => new Curse() },
                { EEffect.HypnoChicken, () => new HypnoChickenEffect() },
                { EEffect.Bunker, () => new BunkerEffect() },
                { EEffect.MysteryMilitary,() => new MysteryMilitaryEffect() },
                { EEffect.DrillSergeant,() => new DrillSergeantEffect() },
                { EEffect.HolyCross, () => new HolyCrossEffect() },
                { EEffect.FrankenCorn, () => new FrankenCornEffect() },
                { EEffect.PowerSwitchToggle, () => new PowerSwitchToggleEffect() },
                { EEffect.DebugMode, () => new DebugModeEffect() },
                { EEffect.BucketOfOrgans, () => new BucketOfOrgansEffect() },
                { EEffect.DeathFinger, () => new DeathFinger() },
                { EEffect.Anchor, () => new AnchorEffect() },
                { EEffect.Bathysphere,() => new BathysphereEffect() },
                { EEffect.BubbledCorn,() => new BubbledCorn() },
                { EEffect.Shrimp, () => new ShrimpEffect() },
                { EEffect.HypnoFish, () => new HypnoFishEffect() },
                { EEffect.EvilSpirits, () => new EvilSpirits() },
                { EEffect.SmokeCloud, () => new SmokeCloud() },
                { EEffect.HypnoSensei, () => new HypnoSenseiEffect() },
                { EEffect.NinjaMask, () => new NinjaMaskEffect() },
                { EEffect.SuperNinjaChicken, () => new SuperNinjaChickenEffect() }
            };

        /// <summary>
        /// Set to the full Duration by StartEffect and DoubleEffect; counting it down happens
        /// outside this class.
        /// </summary>
        public TimeSpan RemainingTime;
        protected ISpriteSheet SpriteSheet;
        public bool MustNotRemove;

        public abstract EEffect Name { get; }
        public abstract TimeSpan Duration { get; }

        public virtual void Update(GameTime time) {}
        public virtual void DrawBehindChicken(GameTime time) { }
        public virtual void Draw(GameTime time) { }
        public virtual void DrawNoCamera(GameTime time) { }

        /// <summary>
        /// Uses the enum name as the resource key: EEffect.Nuke reads the "Nuke" string.
        /// ResourceManager.GetString returns null when no such resource exists.
        /// </summary>
        public virtual string DisplayName { get { return Strings.ResourceManager.GetString(Name.ToString(), Strings.Culture); } }
        /// <summary>
        /// Read from EffectsEvilnesses on every access, keyed by Name.
        /// </summary>
        public int Multiplier { get { return EffectsEvilnesses.Evilnesses[Name]; } }
        public virtual bool IsInstant { get { return false; } }
        public virtual EEffect? PairEffect { get { return null; } }
        /// <summary>
        /// The sprite name defaults to the enum name, and GetSprite uses it to look up the sheet.
        /// </summary>
        protected virtual string SpriteName { get { return Name.ToString(); } }

        public bool CanBeRemoved { get; protected set; }

        public virtual int Priority { get { return 100; } }

        protected virtual GameplaySounds? ActivatedSound { get { return null; } }
        /// <summary>
        /// Handles returned by PlaySound, kept so the sounds can be controlled later.
        /// </summary>
        protected IActiveInstance _activatedSound { get; set; }

        protected virtual GameplaySounds? LoopingBackgroundSound { get { return null; } }
        protected IActiveInstance _backgroundLoop { get; set; }

        /// <summary>
        /// Returns a new empty array on each call, so callers cannot change a shared instance.
        /// </summary>
        public virtual EEffect[] IncompatibleEffects { get { return new EEffect[0]; } }
        public virtual bool KillsOnEnded { get { return false; } }

        public virtual StaticSprite GetSprite()
        {
            return SpriteSheet.GetSprite(SpriteName);
        }

        /// <summary>
        /// Instant effects skip the activation sound here because ApplyInstantEffect plays it. The
        /// background loop starts either way.
        /// </summary>
        public virtual void StartEffect()
        {
            RemainingTime = Duration;
            CanBeRemoved = false;
            if (!IsInstant)
            {
                StartActivatedSound();
            }
            StartBackgroundSound();
        }
        /// <summary>
        /// Only the background loop is stopped; an activation sound already playing runs to its
        /// end.
        /// </summary>
        protected void StopSounds()
        {
            if (_backgroundLoop != null)
                _backgroundLoop.Stop();
        }

        protected void StartActivatedSound()
        {
            if (ActivatedSound != null)
            {
                _activatedSound = GameComponents.Instance.Audio.Gameplay.PlaySound(ActivatedSound.Value);
            }
        }

        protected void StartBackgroundSound()
        {
            if (LoopingBackgroundSound != null)
            {
                _backgroundLoop = GameComponents.Instance.Audio.Gameplay.PlaySound(LoopingBackgroundSound.Value, true);
            }
        }

        /// <summary>
        /// Overrides call this base method and then undo their own changes; CanBeRemoved becoming
        /// true tells the owner the effect is finished.
        /// </summary>
        public virtual void EndEffect()
        {
            StopSounds();
            CanBeRemoved = true;
        }

        public virtual void LoadContent(ISpriteSheet sheet)
        {
            SpriteSheet = sheet;
        }

        /// <summary>
        /// Cancelling also goes through EndEffect, so any subclass EndEffect override runs on
        /// cancellation too.
        /// </summary>
        public virtual void CancelEffect()
        {
            StopSounds();
            EndEffect();
        }

        /// <summary>
        /// Resets the timer instead of extending it: with 2 s left on a 10 s effect, RemainingTime
        /// becomes 10 s, not 12 s. The background loop is not restarted and keeps playing.
        /// </summary>
        public virtual void DoubleEffect()
        {
            StartActivatedSound();
            RemainingTime = Duration;
        }
        /// <summary>
        /// Reruns the whole StartEffect, including overrides, which resets RemainingTime to the
        /// full Duration and starts the sounds again.
        /// </summary>
        public virtual void RestartAfterTombstoning()
        {
            StartEffect();
        }

        /// <summary>
        /// The base version only plays the activation sound; instant effects override this to do
        /// their work.
        /// </summary>
        public virtual void ApplyInstantEffect()
        {
            StartActivatedSound();
        }
    }
}
