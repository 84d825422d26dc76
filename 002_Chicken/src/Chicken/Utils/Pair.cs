using System.Collections.Generic;

namespace Chicken.Utils
{
    /// <summary>
    /// A key and a value that can be changed in place; two pairs with equal keys and values are equal
    /// (pairs serve as dictionary keys).
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst key, TSecond value)
        {
            Key = key;
            Value = value;
        }

        public TFirst Key { get; set; }
        public TSecond Value { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Pair<TFirst, TSecond>;
            return other != null
                && EqualityComparer<TFirst>.Default.Equals(Key, other.Key)
                && EqualityComparer<TSecond>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            int keyHash = Key == null ? 0 : Key.GetHashCode();
            int valueHash = Value == null ? 0 : Value.GetHashCode();
            return keyHash * 31 + valueHash;
        }
    }
}
