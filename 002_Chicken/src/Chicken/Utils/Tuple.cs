/*
 * Generic struct pairing a key with a value; both fields are public and mutable.
 */
using System;

namespace Chicken.Utils
{
    public struct Tuple<K,V>
    {
        public K Key;
        public V Value;
    }
}
