/*
 * Holds the special effects for one laboratory and drives the ones currently playing. LoadContent
 * picks the effect set for a laboratory from the shared BasicSpecialEffect.ByName instances and
 * loads them. PlaySpecialEffect activates or doubles an effect, and Update, Draw and
 * DrawNoSpriteBatch forward to every active effect. Effects that end, and effects removed by name,
 * are queued and dropped from the active list at the start of the next Update.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chicken.SpecialEffects
{
    public class SpecialEffectsHandler
    {
        #region Fields

        /// <summary>
        /// Effects available for the current laboratory; only these can be played.
        /// </summary>
        List<BasicSpecialEffect> _alwaysLoadedeffects;
        List<BasicSpecialEffect> _effects;
        /// <summary>
        /// Pending removals, applied at the start of Update so the active list isn't changed while
        /// it is being enumerated.
        /// </summary>
        List<BasicSpecialEffect> _toBeRemoved;
       
        #endregion Fields

        public SpecialEffectsHandler()
        {
            _effects = new List<BasicSpecialEffect>();
            _alwaysLoadedeffects = new List<BasicSpecialEffect>();
            _toBeRemoved = new List<BasicSpecialEffect>();
        }

        public void LoadContent(ELaboratoryName name, Chicken.Textures.ISpriteSheet sheet)
        {
            ESpecialEffect[] effectsToLoad;

            switch(name)
            {
                case ELaboratoryName.Hatchery:
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.DarkenedScreen
                    };
                    break;
                case ELaboratoryName.Butchery:
                    // Also loads whatever effect the enum's default value names.
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.FrozenScreen,
                        default(ESpecialEffect)
                    };
                    break;
                case ELaboratoryName.Cemetery:
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.DarkenedScreen,
                        ESpecialEffect.WaterSplash,
                        ESpecialEffect.BloodScreen,
                        ESpecialEffect.PoisonOverlay,
                    };
                    break;
                case ELaboratoryName.Military:
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.WaterSplash,
                        ESpecialEffect.WhiteScreen,
                        ESpecialEffect.SickScreen,
                        ESpecialEffect.BloodScreen,
                    };
                    break;
                case ELaboratoryName.Physics:
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.SickScreen
                    };
                    break;
                case ELaboratoryName.Aquarium:
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.Bubbles
                    };
                    break;
                case ELaboratoryName.Ninja:
                    effectsToLoad = new ESpecialEffect[]
                    {
                        ESpecialEffect.NinjaMask, ESpecialEffect.BlackScreen
                    };
                    break;
                default:
                    effectsToLoad = new ESpecialEffect[0];
                    break;
            }

            // Entries are appended without clearing, so loading again keeps the earlier effects,
            // and EffectForName returns the first match.
            foreach(ESpecialEffect effect in effectsToLoad)
            {
                BasicSpecialEffect bse = BasicSpecialEffect.ByName[effect];
                _alwaysLoadedeffects.Add(bse);
                bse.LoadContent(sheet);
            }
        }

        public BasicSpecialEffect EffectForName(ESpecialEffect name)
        {
            // First throws InvalidOperationException when the effect wasn't loaded for this
            // laboratory.
            return _alwaysLoadedeffects.First(x => x.Name == name);
        }

        public BasicSpecialEffect PlaySpecialEffect(ESpecialEffect ese)
        {
            BasicSpecialEffect be = EffectForName(ese);

            // Playing an effect that is already active doubles it instead of restarting it.
            if (_effects.Contains(be))
            {
                be.Double();
            }
            else
            {
                // The handler is attached only when the effect becomes active, and it is detached
                // when the effect reports its end.
                be.SpecialEffectEnded += new BasicSpecialEffect.SpecialEffectEndedHandler(be_EffectHandler);
                _effects.Add(be);
                be.Play();
            }
            return be;
        }

        public void RemoveSpecialEffect(ESpecialEffect ese)
        {
            var be = _effects.FirstOrDefault(x => x.Name == ese);
            if (be == null)
            {
                return;
            }
            // Reset runs at once, but the effect stays in the active list until the next Update
            // applies the removal.
            be.Reset();
            _toBeRemoved.Add(be);
        }

        public void ReverseSpecialEffect(ESpecialEffect ese)
        {
            var be = _effects.FirstOrDefault(x => x.Name == ese);
            if (be == null)
            {
                return;
            }
            be.ReverseEffect();
        }

        private void be_EffectHandler(BasicSpecialEffect be)
        {
            // Effects report their end from inside Update, while the active list is being
            // enumerated; removing them directly would throw, so the removal is queued.
            _toBeRemoved.Add(be);
            be.SpecialEffectEnded -= new BasicSpecialEffect.SpecialEffectEndedHandler(be_EffectHandler);
        }


        public void Update(GameTime gameTime)
        {
            if(_toBeRemoved.Count > 0)
            {
                foreach(BasicSpecialEffect be in _toBeRemoved)
                {
                    // An effect queued twice, once by RemoveSpecialEffect and once by its own end,
                    // is harmless, because removing a missing item does nothing.
                    _effects.Remove(be);
                }
                _toBeRemoved.Clear();
            }

            foreach (BasicSpecialEffect be in _effects)
            {
                be.Update(gameTime);
            }
        }

        public void DoubleSpecialEffect(ESpecialEffect effect)
        {
            BasicSpecialEffect bse = GetActiveEffect(effect);
            if(bse != null)
            {
                bse.Double();
            }
        }

        public bool IsEffectActive(ESpecialEffect effect)
        {
            return _effects.Count(x => x.Name == effect) > 0;
        }

        public BasicSpecialEffect GetActiveEffect(ESpecialEffect effect)
        {
            return _effects.FirstOrDefault(x => x.Name == effect);
        }


        public void Draw(GameTime gameTime)
        {
            foreach(BasicSpecialEffect be in _effects)
            {
                be.Draw(gameTime);
            }
        }
        
        /// <summary>
        /// Second draw pass for effects that draw raw primitives with their own BasicEffect, as
        /// NinjaMask does.
        /// </summary>
        internal void DrawNoSpriteBatch(GameTime gameTime)
        {
            foreach(BasicSpecialEffect be in _effects)
            {
                be.DrawNoSpriteBatch(gameTime);
            }
        }

        public void Reset()
        {
            // Every active effect is reset and the list is emptied at once; queued removals are
            // left in place.
            foreach(var be in _effects)
            {
                be.Reset();
            }
            _effects.Clear();
        }
    }
}
