/*
 * Owns the list of active collectible effects and drives their whole lifecycle. TryAddEffect
 * applies the pickup rules: incompatibility, suppression, combos, instant effects and doubling of
 * a same-name effect. Update counts down each timed effect, ends it once its time is below zero,
 * and drops it once it reports CanBeRemoved. Each stored effect adds a score multiplier keyed by
 * its enum name as a string. Every removal path takes that key back out and raises EndEffect.
 * Start, End and Double events let other parts react to these changes.
 */
namespace Chicken.Effects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Chicken.Achievements;
    using Chicken.Extensions;
    using Chicken.Screens.Gameplay;
    using Chicken.SpecialEffects;
    using Chicken.Textures;

    using Microsoft.Xna.Framework;

    /// <summary>
    /// Pairs an effect with a flag that exempts it from countdown. As a struct, List.Remove matches
    /// by field equality, and FirstOrDefault returns a default value whose Effect is null when
    /// nothing matches.
    /// </summary>
    public struct ActiveCollectibleEffect
    {
        #region Fields

        #region Public Fields

        public CollectibleEffect Effect;
        public bool IsEndless;

        #endregion

        #endregion

        #region Public Properties

        #region Properties
        public EEffect Name
        {
            get { return this.Effect.Name; }
        }

        #endregion

        #endregion
    }

    public class CollectibleEffectManager
    {
        #region Fields

        #region Constants

        public const int DELTAX = 50;
        public const int DELTAY = 80;
        public const int STARTX = 0;
        public const int STARTY = 80;
        #endregion
        /// <summary>
        /// Active effects in insertion order; at most one per name, because a same-name pickup is
        /// doubled instead of added.
        /// </summary>
        private readonly List<ActiveCollectibleEffect> _effects;
        /// <summary>
        /// Scratch copy that Update and both Reset overloads iterate, so that _effects can be
        /// changed inside the loop.
        /// </summary>
        private readonly List<ActiveCollectibleEffect> _tempEffects;

        #endregion

        #region Events

        #region Public EventHandlers

        public event EventHandler<EffectArgs> EndEffect;
        public event EventHandler<EffectArgs> StartEffect;
        public event EventHandler<EffectArgs> DoubleEffect;
        #endregion

        #endregion

        #region Constructors and Destructors

        public CollectibleEffectManager()
        {
            _effects = new List<ActiveCollectibleEffect>();
            _tempEffects = new List<ActiveCollectibleEffect>();
        }
        #endregion

        #region Public Properties

        #region Properties

        /// <summary>
        /// Yields the live list's effects lazily, without their endless flags.
        /// </summary>
        public IEnumerable<CollectibleEffect> Effects
        {
            get
            {
                foreach (var ace in _effects)
                {
                    yield return ace.Effect;
                }
            }
        }

        #endregion

        #endregion

        #region Public Methods and Operators

        #region Methods

        /// <summary>
        /// Fetches the shared instance for the name from EffectsContainer and adds it as timed,
        /// with the mega-multiplier check.
        /// </summary>
        public bool TryAddEffect(EEffect effectName)
        {
            var ce = GameComponents.Instance.GameplayScreen.EffectsContainer[effectName];
            return TryAddEffect(ce);
        }

        /// <summary>
        /// Returns false only when an active effect rejects the new one. Every other path returns
        /// true, even when the pickup is used up by a combo.
        /// </summary>
        public bool TryAddEffect(CollectibleEffect ce, bool endless = false, bool checkMegaMultiplier = true)
        {
            // verifica daca nu e ceva incompatibil
            foreach (ActiveCollectibleEffect active in _effects)
            {
                // This checks the active effects' lists. The new effect's own list is handled
                // next, by removing what it names.
                if (active.Effect.IncompatibleEffects.Contains(ce.Name))
                {
                    return false;
                }
            }

            SuppressIncompatibleEffects(ce);

            // verifica daca e combo
            if (ce.PairEffect.HasValue)
            {
                var newCE = GetEffectForName(ce.PairEffect.Value);

                if (newCE != null)
                {
                    // RAH RAH RAH! It was a combo!
                    RemoveEffect(newCE);
                    // For example, if A's PairEffect is B and B is active, collecting A cancels B,
                    // removes B's multiplier and raises EndEffect, and A itself is never started
                    // or stored.
                    return true;
                }
            }

            // Instant effects skip the splash, the multiplier and the list; only the StartEffect
            // event is raised.
            if (ce.IsInstant)
            {
                ce.ApplyInstantEffect();
                if (StartEffect != null)
                {
                    this.StartEffect(this, new EffectArgs() { Effect = ce });
                }

                return true;
            }
            var csplash = GameComponents.Instance.GameplayScreen.CollectedSplash;
            csplash.SetNewText(ce.DisplayName, ce.Multiplier);

            // The default struct has a null Effect, so null here means that no effect of this name
            // is active.
            var old = _effects.FirstOrDefault(x => x.Name == ce.Name).Effect;
            if (old != null)
            {
                // The existing instance is doubled; ce is not stored and no second multiplier is
                // added.
                old.DoubleEffect();
                OnDoubleEffect(old);
            }
            else
            {
                AddEffectWork(ce, false, endless, checkMegaMultiplier);
            }
            return true;
        }

        /// <summary>
        /// Removes each active effect whose name appears in the new effect's IncompatibleEffects.
        /// </summary>
        private void SuppressIncompatibleEffects(CollectibleEffect ce)
        {
            foreach (var toRemove in ce.IncompatibleEffects)
            {
                var remce = GetEffectForName(toRemove);
                if (remce != null)
                {
                    RemoveEffect(remce);
                }
            }
        }

        /// <summary>
        /// Returns the first active effect with this name, or null when there is none.
        /// </summary>
        public CollectibleEffect GetEffectForName(EEffect name)
        {
            foreach (var ce in _effects)
            {
                if (ce.Name == name)
                {
                    return ce.Effect;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the effect and registers its multiplier. When isFromTombstone is true,
        /// RestartAfterTombstoning replaces StartEffect and no StartEffect event is raised.
        /// </summary>
        private void AddEffectWork(CollectibleEffect ce, bool isFromTombstone, bool endless, bool checkMegaMultiplier = true)
        {
            var ace = new ActiveCollectibleEffect() { Effect = ce, IsEndless = endless };
            _effects.Add(ace);
            var gameScreen = GameComponents.Instance.GameplayScreen;
            // This key must match the string that RemoveEffect, Update and Reset remove.
            gameScreen.ScoreKeeper.Multiplier.Add(ce.Name.ToString(), ce.Multiplier);
            if (!isFromTombstone)
            {
                ce.StartEffect();

                if (StartEffect != null)
                {
                    this.StartEffect(this, new EffectArgs() { Effect = ce });
                }
            }
            else
            {
                ce.RestartAfterTombstoning();
            }

            if (checkMegaMultiplier)
            {
                AchievementsTracker.CheckMegaMultiplier();
            }
        }

        private void OnDoubleEffect(CollectibleEffect cece)
        {
            if (this.DoubleEffect != null)
            {
                this.DoubleEffect(this, new EffectArgs() {Effect = cece});
            }
        }

        /// <summary>
        /// Order: the effect leaves the list, then it is cancelled (not ended), its multiplier is
        /// removed, and EndEffect is raised.
        /// </summary>
        private void RemoveEffect(ActiveCollectibleEffect ace)
        {
            this._effects.Remove(ace);
            ace.Effect.CancelEffect();
            var gameScreen = GameComponents.Instance.GameplayScreen;
            gameScreen.ScoreKeeper.Multiplier.Remove(ace.Name.ToString());
            OnEndEffect(ace.Effect);
        }

        public void RemoveEffect(CollectibleEffect ce)
        {
            // The lookup goes by name, so any instance with the same name removes the active one.
            // An unknown name is ignored.
            var ace = ActiveCollectibleEffect(ce);
            if (ace.Effect == null)
            {
                return;
            }
            RemoveEffect(ace);
        }

        private void OnEndEffect(CollectibleEffect ce)
        {
            if (this.EndEffect != null)
            {
                this.EndEffect(this, new EffectArgs() {Effect = ce});
            }
        }

        /// <summary>
        /// Endless effects only get updated. Timed effects lose elapsed time, and once the time is
        /// strictly below zero EndEffect runs and the multiplier is removed. Leaving the list is
        /// decided separately by CanBeRemoved, so an ended effect may keep updating and drawing.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            this._tempEffects.Clear();
            foreach (var item in this._effects)
            {
                this._tempEffects.Add(item);
            }

            foreach (var ace in this._tempEffects)
            {
                CollectibleEffect effect = ace.Effect;
                if (ace.IsEndless)
                {
                    effect.Update(gameTime);
                    continue;
                }

                effect.RemainingTime -= gameTime.ElapsedGameTime;
                // With MustNotRemove set, the time is held at zero, which never counts as ended.
                // For example, 0.01 s left minus a 0.0167 s frame gives -0.0067, which is clamped
                // to 0.
                if (effect.RemainingTime.Ticks < 0 && effect.MustNotRemove)
                {
                    effect.RemainingTime = new TimeSpan(0L);
                }
                effect.Update(gameTime);
                if (effect.RemainingTime.Ticks < 0)
                {
                    effect.EndEffect();
                    OnEndEffect(effect);
                    var gameScreen = GameComponents.Instance.GameplayScreen;
                    gameScreen.ScoreKeeper.Multiplier.Remove(effect.Name.ToString());
                }
                if (effect.CanBeRemoved)
                {
                    _effects.Remove(ace);
                }
            }
        }

        /// <summary>
        /// Three draw passes let each effect layer its visuals behind the chicken, over it, and
        /// outside the camera transform.
        /// </summary>
        public void DrawBehindChicken(GameTime time)
        {
            foreach (var ace in _effects)
            {
                ace.Effect.DrawBehindChicken(time);
            }
        }

        public void DrawOverChicken(GameTime time)
        {
            foreach (var ace in _effects)
            {
                ace.Effect.Draw(time);
            }
        }

        public void DrawNoCamera(GameTime time)
        {
            foreach (var ace in _effects)
            {
                ace.Effect.DrawNoCamera(time);
            }
        }

        private ActiveCollectibleEffect ActiveCollectibleEffect(CollectibleEffect ef)
        {
            // Matches by name only; returns the default struct when nothing matches.
            return this._effects.FirstOrDefault(ace => ace.Name == ef.Name);
        }

        internal void LoadContent(ISpriteSheet sheet)
        {
        }

        internal void UnloadContent()
        {
        }

        /// <summary>
        /// Cancels every effect, removes each multiplier and raises EndEffect per effect, then
        /// empties both lists.
        /// </summary>
        public void Reset()
        {
            _tempEffects.Clear();
            _tempEffects.AddRange(_effects);
            foreach (var ace in _tempEffects)
            {
                var ef = ace.Effect;
                ef.CancelEffect();
                var gameScreen = GameComponents.Instance.GameplayScreen;
                gameScreen.ScoreKeeper.Multiplier.Remove(ef.Name.ToString());
                this.OnEndEffect(ef);
            }
            _effects.Clear();
            _tempEffects.Clear();
        }

        /// <summary>
        /// The predicate runs over the copy, so RemoveEffect shrinking _effects does not disturb
        /// the loop; effects that do not match stay active.
        /// </summary>
        public void Reset(Func<ActiveCollectibleEffect, bool> funcEffect)
        {
            _tempEffects.Clear();
            _tempEffects.AddRange(_effects);
            foreach (var ace in _tempEffects.Where(funcEffect))
            {
                RemoveEffect(ace);
            }
        }
        #endregion

        #endregion
    }
}
