/*
 * Wraps a settings dictionary so that reads through the indexer, TryGetValue, enumeration, Values
 * and Contains apply ProbabilityExceptions. Writes, removals, Keys and Count go straight to the
 * wrapped dictionary. Every read passes through WithException, which changes only a copy of the
 * struct value, so overrides never reach the stored settings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Chicken.Environment.ChunkConfigs
{
    /// <summary>
    /// The settings of an experiment's obstacles, collectibles or modules as a chunk sees them: the experiment's own
    /// settings, with the probability replaced for the keys listed in ProbabilityExceptions
    /// (e.g. a newly unlocked obstacle that must show up more often in its chunk).
    /// </summary>
    public class ContentSettings<TKey, TValue> : IDictionary<TKey, TValue>
        where TValue : struct, IGetSetProbability
    {
        private IDictionary<TKey, TValue> _settings;

        public ContentSettings(SerializableDictionary<TKey, TValue> settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Probabilities that override the settings' own, by key.
        /// </summary>
        public Dictionary<TKey, float> ProbabilityExceptions { get; set; }

        /// <summary>
        /// TValue is a struct, so value is a copy and setting Probability on it leaves _settings
        /// untouched. A null ProbabilityExceptions or a missing key gives the value back as stored.
        /// E.g. a stored Probability of 0.1 with an exception of 0.5 for the key yields 0.5, while
        /// _settings keeps 0.1.
        /// </summary>
        private TValue WithException(TKey key, TValue value)
        {
            float probability;
            if (ProbabilityExceptions != null && ProbabilityExceptions.TryGetValue(key, out probability))
            {
                value.Probability = probability;
            }
            return value;
        }

        public TValue this[TKey key]
        {
            get { return WithException(key, _settings[key]); }
            // Stores the value as given; a later read still replaces its probability if the key
            // has an exception.
            set { _settings[key] = value; }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            // Only a found value gets the override; a miss returns false without consulting the
            // exceptions.
            if (_settings.TryGetValue(key, out value))
            {
                value = WithException(key, value);
                return true;
            }
            return false;
        }

        public ICollection<TKey> Keys
        {
            get { return _settings.Keys; }
        }

        public ICollection<TValue> Values
        {
            // Built from the enumerator, so overrides are applied; each call makes a new list, so
            // later changes don't show in it.
            get { return this.Select(pair => pair.Value).ToList(); }
        }

        public int Count
        {
            get { return _settings.Count; }
        }

        public bool IsReadOnly
        {
            get { return _settings.IsReadOnly; }
        }

        public void Add(TKey key, TValue value)
        {
            _settings.Add(key, value);
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            _settings.Add(item);
        }

        public bool ContainsKey(TKey key)
        {
            return _settings.ContainsKey(key);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            // Compares against the overridden value, so an item holding the stored probability is
            // not contained when an exception replaces that probability.
            return TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public bool Remove(TKey key)
        {
            return _settings.Remove(key);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes only when the item matches the overridden view that Contains sees.
            return Contains(item) && _settings.Remove(item.Key);
        }

        public void Clear()
        {
            _settings.Clear();
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Copies the overridden pairs, in the wrapped dictionary's order.
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                array[arrayIndex++] = pair;
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (KeyValuePair<TKey, TValue> pair in _settings)
            {
                yield return new KeyValuePair<TKey, TValue>(pair.Key, WithException(pair.Key, pair.Value));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
