using System.Collections.Generic;
using Chicken.Textures;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// Base of the effects drawn over the whole screen (splashes, tints, masks).
    /// One instance of each lives in <see cref="ByName"/>; the SpecialEffectsHandler loads, plays, updates and draws them.
    /// </summary>
    public abstract class BasicSpecialEffect
    {
        public delegate void SpecialEffectEndedHandler(BasicSpecialEffect effect);

        /// <summary>
        /// Raised by the effect itself once it has run its course
        /// </summary>
        public event SpecialEffectEndedHandler SpecialEffectEnded;

        /// <summary>
        /// Filled on the first read of ByName.
        /// </summary>
        private static Dictionary<ESpecialEffect, BasicSpecialEffect> _byName;

        /// <summary>
        /// Every special effect there is, keyed by its name
        /// </summary>
        public static Dictionary<ESpecialEffect, BasicSpecialEffect> ByName
        {
            get
            {
                // Built once: each effect is a single shared instance, so its fields carry over
                // from one play to the next.
                if (_byName == null)
                {
                    _byName = new Dictionary<ESpecialEffect, BasicSpecialEffect>();
                    BasicSpecialEffect[] effects = new BasicSpecialEffect[]
                    {
                        new WaterSplash(),
                        new WhiteScreen(),
                        new FrozenScreen(),
                        new SickScreen(),
                        new PoisonOverlay(),
                        new NinjaMask(),
                        new BlackScreen(),
                        new BloodSplatter(),
                        new DarkenedScreen(),
                        new BloodScreen(),
                        new Bubbles(),
                    };
                    foreach (BasicSpecialEffect effect in effects)
                    {
                        // Dictionary.Add throws on a repeated key, so every effect listed above
                        // must report its own ESpecialEffect. An effect not listed here cannot be
                        // reached through ByName.
                        _byName.Add(effect.Name, effect);
                    }
                }
                return _byName;
            }
        }

        public abstract ESpecialEffect Name { get; }

        /// <summary>
        /// Starts the effect from its beginning
        /// </summary>
        public abstract void Play();

        /// <summary>
        /// The effect is triggered again while it is still running
        /// </summary>
        public virtual void Double()
        {
        }

        /// <summary>
        /// The effect starts going away
        /// </summary>
        public virtual void ReverseEffect()
        {
        }

        public virtual void LoadContent(ISpriteSheet sheet)
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Drawn inside the gameplay's camera sprite batch
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Drawn after the gameplay's sprite batch has ended (the effect draws by its own means)
        /// </summary>
        public virtual void DrawNoSpriteBatch(GameTime gameTime)
        {
        }

        /// <summary>
        /// The effect is taken off the screen before it ended: whoever listened for its end stops listening
        /// </summary>
        public virtual void Reset()
        {
            // Drops every subscriber, so an end raised after a later Play reaches no listener of
            // the earlier run.
            SpecialEffectEnded = null;
        }

        public void OnSpecialEffectEnded(BasicSpecialEffect effect)
        {
            // With no subscribers, the end passes unnoticed.
            if (SpecialEffectEnded != null)
            {
                SpecialEffectEnded(effect);
            }
        }
    }
}
