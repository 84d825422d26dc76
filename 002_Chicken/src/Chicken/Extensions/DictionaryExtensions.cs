/*
 * Holds a dictionary's keys and values as parallel arrays, paired by index.
 */
namespace Chicken.Extensions
{
	public class DictionaryModel<K, V>
	{
		public K[] Keys;
		public V[] Values;
	}
}
