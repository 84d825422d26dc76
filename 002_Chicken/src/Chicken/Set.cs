/*
 * Keeps a set of items as the keys of a Dictionary with unused byte values, so membership checks
 * and removal are key lookups. Add and the Elements setter use Dictionary.Add, which throws on a
 * duplicate item, and the setter adds to the current contents rather than replacing them.
 */
namespace Chicken
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class Set<T> : ICollection<T>
    {
        private Dictionary<T, byte> _dictionary;

        public Set()
        {
            _dictionary = new Dictionary<T, byte>();
        }

        public void Add(T item)
        {
            _dictionary.Add(item, 0);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        public bool Contains(T item)
        {
            return _dictionary.ContainsKey(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            int i = arrayIndex;
            foreach (var t in this)
            {
                // No bounds check here; an array too short from arrayIndex throws mid-copy,
                // leaving earlier slots written.
                array[i++] = t;
            }
        }

        public int Count { get { return _dictionary.Count(); } }

        public bool IsReadOnly { get { return false; } }

        public bool Remove(T item)
        {
            return _dictionary.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The key collection's enumerator is boxed and cast; it yields keys in dictionary
            // order.
            return (IEnumerator<T>)_dictionary.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dictionary.Keys.GetEnumerator();
        }

        public T[] Elements
        {
            get
            {
                return _dictionary.Keys.ToArray();
            }
            set
            {
                // A duplicate in value throws partway, leaving the earlier elements added.
                foreach (var elem in value)
                {
                    _dictionary.Add(elem, 0);
                }
            }
        }
    }
}
