/*
 * Wraps a reference value so callers can tell an absent argument (a null wrapper) from an explicit
 * null Value, which the serializers then write.
 */
namespace EltaNix.Multiplayer.DataObjects
{
    public class OptionalParam<T> where T : class
    {
        private OptionalParam()
        {
        }

        public OptionalParam(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static OptionalParam<V> FromValue<V>(V val) where V : class
        {
            return new OptionalParam<V> { Value = val };
        }
    }
}
