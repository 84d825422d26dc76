/*
 * Holds one CollectibleEffect instance for each distinct EEffect that the experiment's chunk
 * config producer lists. The instances are created once in the constructor through the factory
 * delegates in CollectibleEffect.ByName, and are exposed by name and by enumerating the stored
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using Chicken.Effects;
using Chicken.Experiments;

namespace Chicken.Environment
{
    public class EffectsContainer : IEnumerable<CollectibleEffect>
    {
        #region fields/props

        private Dictionary<EEffect, CollectibleEffect> _effects;

        public CollectibleEffect this[EEffect name]
        {
            get
            {
                // Throws KeyNotFoundException for an effect the experiment did not list.
                return this._effects[name];
            }
        }

        #endregion


        public EffectsContainer(Experiment exp)
        {
            this._effects = new Dictionary<EEffect, CollectibleEffect>();

            foreach (var ename in exp.ChunkConfigProducer.AllEffects)
            {
                // Repeated names are skipped, so each effect is created only once.
                if (!this._effects.ContainsKey(ename))
                {
                    var coll = CollectibleEffect.ByName[ename]();
                    this._effects.Add(ename, coll);
                }
            }
        }

        public IEnumerator<CollectibleEffect> GetEnumerator()
        {
            return this._effects.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._effects.Values.GetEnumerator();
        }
    }
}
