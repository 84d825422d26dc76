/*
 * Keeps an ordered list of keyed values and exposes one Value folded from them, starting from a
 * default. The fold uses a caller-supplied aggregation; without one, the last entry wins. Every
 * mutation recomputes the value and raises ValueChanged when it differs from the previous value.
 * The list can be saved and restored under a name through tombstoning calls. ValueItemId supplies
 * unique keys from a counter that is saved and restored the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Utils;
using Chicken.Extensions;

namespace Chicken
{
    public class ValueChangedArgs<T> : EventArgs
    {
        public T OldValue;
        public T NewValue;

        public ValueChangedArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public class ValueStack<K, V> : IValueStack
    {
        /// <summary>
        /// Ignores the accumulator, so Aggregate returns the last entry's value. For example,
        /// entries [3, 7] with default 0 give 7.
        /// </summary>
        private static Func<V, V, V> _lastOneWinsFunc = (x, y) => y;

        private List<Pair<K, V>> _list = new List<Pair<K,V>>();
        private V _default;
        private Func<V, V, V> _aggregationFunc;
        private V _value;

        public event EventHandler<ValueChangedArgs<V>> ValueChanged;

        public List<Pair<K, V>> List
        {
            get { return _list; }
            set { _list = value; }
        }

        public V Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public ValueStack() : this(default(V), _lastOneWinsFunc) { }
        public ValueStack(V defaultValue) : this(defaultValue, _lastOneWinsFunc) { }
        public ValueStack(V defaultValue, Func<V, V, V> aggregationFunc)
        {
            _default = defaultValue;
            _aggregationFunc = aggregationFunc;
            // Sets _value to the default at construction, when no handler can be attached yet.
            UpdateValue();
        }

        public virtual V Value { get { return _value; } }

        private void UpdateValue()
        {
            // The fold is seeded with _default. For example, a summing function with default 1
            // over [2, 3] gives 6.
            V newValue = _list.Count > 0 ? _list.Select(kvp => kvp.Value).Aggregate(_default, _aggregationFunc) : _default;
            V oldValue = _value;
            _value = newValue;

            // Null-aware comparison so that reference types can hold null. For value types, only
            // the Equals branch can apply.
            if ((oldValue == null && newValue != null) || 
                (newValue == null && oldValue != null) ||
                (oldValue != null && !oldValue.Equals(newValue)))
            {
                OnValueChanged(oldValue, newValue);
            }
        }

        private void OnValueChanged(V oldValue, V newValue)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new ValueChangedArgs<V>(oldValue, newValue));
            }
        }

        public static implicit operator V(ValueStack<K, V> stack)
        {
            return stack.Value;
        }

        public static implicit operator ValueStack<K, V>(V value)
        {
            // Builds a new stack with the value as its default and the last-wins rule. The new
            // stack is not linked to any existing one.
            return new ValueStack<K, V>(value);
        }

        /// <summary>
        /// If the key is already present, the first matching entry's value is replaced in its slot,
        /// keeping its place in the fold order. Otherwise the pair is appended. Entries with a null
        /// key are never matched.
        /// </summary>
        public virtual K Add(K key, V item)
        {
            bool duplicated = false;
            Pair<K, V> duplicate = null;
            int i = 0;

            for (; i < _list.Count; i++)
            {
                duplicate = _list[i];
                if (duplicate.Key != null && duplicate.Key.Equals(key))
                {
                    duplicated = true;
                    break;
                }
            }

            if (duplicated)
            {
                duplicate = new Pair<K, V>(duplicate.Key, item);
                _list[i] = duplicate;
            }
            else
            {
                _list.Add(new Pair<K, V>(key, item));
            }

            UpdateValue();
            return key;
        }

        /// <summary>
        /// Removes only the first matching entry. UpdateValue runs even when nothing was removed,
        /// but the event fires only if the value changed.
        /// </summary>
        public virtual bool Remove(K key)
        {
            bool removed = false;

            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Key.Equals(key))
                {
                    _list.RemoveAt(i);
                    removed = true;
                    break;
                }
            }

            UpdateValue();
            return removed;
        }

        public virtual bool RemoveAll(K key)
        {
            bool removed = false;

            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Key.Equals(key))
                {
                    _list.RemoveAt(i);
                    // Stepping back keeps the entry that shifted into slot i from being skipped.
                    i--;
                    removed = true;
                }
            }

            UpdateValue();
            return removed;
        }

        public virtual void Replace(K key, V newValue)
        {
            // Changes only the first matching entry in place. A missing key leaves the list
            // unchanged.
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Key.Equals(key))
                {
                    _list[i].Value = newValue;
                    break;
                }
            }

            UpdateValue();
        }

        public virtual void Clear()
        {
            _list.Clear();
            UpdateValue();
        }

        public bool Contains(K k)
        {
            return _list.Count(entry => entry.Key.Equals(k)) > 0;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public void OnActivated(string name)
        {
            if (this.HasTombstonedData(name))
            {
                // Replaces the whole list with the stored copy. Value is not recomputed here, so
                // it changes on the next mutation.
                _list = this.GetTombstoned<Pair<K, V>[]>(name, true).ToList();
            }
        }

        public void OnDeactivated(string name)
        {
            this.StoreForTombstoning(name, _list.ToArray());
        }

    }

    public class ValueItemId
    {
        /// <summary>
        /// Shared counter starting at long.MinValue. NewId increments before use, so the first id
        /// is long.MinValue + 1.
        /// </summary>
        private static long _count = long.MinValue;

        private long _id;

        /// <summary>
        /// needed for tombstoning
        /// </summary>
        public ValueItemId() 
        { }

        public long Id
        { 
            get { return _id; }
            set { _id = value; }
        }

        public static ValueItemId NewId()
        {
            _count++;
            return new ValueItemId(_count);
        }

        private ValueItemId(long id)
        {
            _id = id;
        }

        public override bool Equals(object obj)
        {
            // Equality and hash depend only on Id, so a restored id compares equal to one with the
            // same number.
            return obj is ValueItemId && ((ValueItemId)obj).Id == _id;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }


        public static void OnDeactivated()
        {
            new ValueItemId().StoreForTombstoning(_count);
        }

        public static void OnActivated()
        {
            // The instance serves only as the receiver for the tombstoning extension calls.
            var anyObject = new ValueItemId();
            if (anyObject.HasTombstonedData("ValueItemIdCount"))
            {
                _count = anyObject.GetTombstoned<long>("ValueItemIdCount", true);
            }
        }
    }
}
