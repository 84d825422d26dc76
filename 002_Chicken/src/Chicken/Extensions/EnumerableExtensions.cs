/*
 * Extension helpers for lists, arrays, sequences and dictionaries that reverse, shuffle, group,
 * fold, filter and merge. The iterator methods do nothing until enumerated, and the copying ones
 * take their snapshot only when enumeration begins, leaving the source unchanged. The in-place
 * methods alter their target directly. GetModel and PopulateFromModel work as a pair: one turns a
 * dictionary into a DictionaryModel of parallel arrays and the other fills a dictionary back from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Box2D.XNA;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;


namespace Chicken.Extensions
{
	public static class EnumerableExtensions
	{
		public static IEnumerable<T> FastReverse<T>(this IList<T> lst)
		{
			// Count is read once when enumeration starts, and the list is indexed from the end
			// without copying.
			for (int i = lst.Count - 1; i >= 0; i--)
			{ yield return lst[i]; }
		}

		public static IEnumerable<T> FastReverse<T>(this T[] lst)
		{ return ((IList<T>)lst).FastReverse<T>(); }


		/// <summary>
		/// Requires a non-empty list; an empty one gives index -1 and the indexer throws.
		/// </summary>
		public static T FastLast<T>(this IList<T> lst)
		{ return lst[lst.Count - 1]; }


		public static T FastLast<T>(this T[] arr)
		{ return arr[arr.Length - 1]; }


		public static void InPlaceShuffle<T>(this List<T> lst, Random rand)
		{
			// rand.Next(i) returns 0 to i-1, so each position swaps with a strictly lower index;
			// for three items, index 2 swaps with 0 or 1, then index 1 swaps with 0.
			for (int i = lst.Count - 1; i > 0; i--)
			{
				T temp = lst[i];
				int nextIndex = rand.Next(i);

				lst[i] = lst[nextIndex];
				lst[nextIndex] = temp;
			}
		}


		public static void InPlaceShuffle<T>(this T[] arr, Random rand)
		{
			for (int i = arr.Length - 1; i > 0; i--)
			{
				T temp = arr[i];
				int nextIndex = rand.Next(i);

				arr[i] = arr[nextIndex];
				arr[nextIndex] = temp;
			}
		}

		public static void Swap<T>(this T[] arr, int i, int j)
		{
			T temp = arr[i];
			arr[i] = arr[j];
			arr[j] = temp;
		}


		public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> lst, Random rand)
		{
			List<T> lstcopy = lst.ToList<T>();
			int initialCount = lstcopy.Count;

			// Each pass picks and removes a random remaining item, so every copied item is yielded
			// exactly once; an empty input yields nothing.
			for (int i = 0; i < initialCount; ++i)
			{
				int index = rand.Next(lstcopy.Count);
				T elem = lstcopy[index];

				lstcopy.RemoveAt(index);

				yield return elem;
			}
		}


		public static IEnumerable<T> ShuffleWithAction<T>(this IEnumerable<T> lst, Random rand, Action<T> action)
		{
			List<T> lstcopy = lst.ToList<T>();
			int initialCount = lstcopy.Count;

			for (int i = 0; i < initialCount; ++i)
			{
				int index = rand.Next(lstcopy.Count);
				T elem = lstcopy[index];

				lstcopy.RemoveAt(index);
				// The action runs only as each item is enumerated, so stopping early skips it for
				// the rest.
				action(elem);

				yield return elem;
			}
		}


		public static IEnumerable<IList<T>> PartitionP<T>(this IEnumerable<T> lst, int groupSize)
		{
			var lstCopy = lst.ToList();


			// Groups are cut while more than groupSize + 3 items remain, so the last group takes
			// the leftover; 10 items with groupSize 3 give groups of 3, 3 and 4. An empty input
			// yields one empty list.
			for(var numOfItemsRemaining = lstCopy.Count;  numOfItemsRemaining > groupSize + 3; numOfItemsRemaining -= groupSize)
			{
				var grp = lstCopy.Take(groupSize).ToList();
				// Remove deletes the first equal item, which is the one just taken from the front.
				grp.ForEach(s => lstCopy.Remove(s));
				yield return grp;
			}
			
			yield return lstCopy;
		}



		public static IEnumerable<R> Reductions<T, R>(this IEnumerable<T> lst, R initial, Func<R, T, R> f)
		{
			R final = initial;

			// Yields each running result but not the initial value; summing 1, 2, 3 from 0 gives
			// 1, 3, 6.
			foreach (T i in lst)
			{
				final = f(final, i);
				yield return final;
			}
		}


		public static IList<T> RemoveWhere<T>(this IList<T> lst, Func<T, bool> f)
		{
			List<T> lstToRemove = new List<T>();

			// Matches are gathered first because removing from the list while enumerating it would
			// throw; each match then removes one equal item.
			foreach (T s in lst)
			{
				if (f(s))
				{
					lstToRemove.Add(s);
				}
			}

			foreach (T s in lstToRemove)
			{ lst.Remove(s); }


			return lst;
		}


		public static T WithMin<T, KeyT>(this IEnumerable<T> xs, Func<T, KeyT> keySelector, Func<KeyT, KeyT, bool> smallerThan)
			   
		{
			var enumerator = xs.GetEnumerator();
			if (!enumerator.MoveNext())
				throw new ArgumentException("Sequence must not be empty.");

			T min = enumerator.Current;
			KeyT minKey = keySelector(min);
			// Only a strictly smaller key replaces the minimum, so ties keep the earliest item.
			while (enumerator.MoveNext())
			{
				var key = keySelector(enumerator.Current);
				if (smallerThan(key, minKey))
				{
					minKey = key;
					min = enumerator.Current;
				}
			}

			return min;
		}

		public static IEnumerable<T> Without<T>(this IEnumerable<T> lst, params T[] var)
		{
			List<T> nLst = lst.ToList<T>();

			// Each argument removes at most one equal occurrence; further duplicates stay.
			foreach (var varEl in var)
				nLst.Remove(varEl);

			return nLst;
		}


		public static ICollection<T> AddMany<T>(this ICollection<T> coll, params T[] items)
		{
			foreach (T item in items)
				coll.Add(item);

			return items;
		}

		public static bool Contains<T>(this T[] arr, T item)
		{
			for (int i = 0; i < arr.Length; i++)
				if (arr[i].Equals(item))
					return true;

			return false;
		}


		public static bool TryRemove<T>(this IList<T> lst, T el)
		{
			if (!lst.Contains(el))
			{
				return false;
			}

			lst.Remove(el);

			return true;
		}

		public static void MergeWith<K, V>(this IDictionary<K, V> dest, IDictionary<K, V> src)
		{
			// Keys already in dest are overwritten by src's values.
			foreach (var entry in src)
				dest[entry.Key] = entry.Value;
		}

		public static IEnumerable<T> Multiply<T>(this IEnumerable<T> lst, int times)
		{
			// Each item is repeated in place; [a, b] with times 2 gives a, a, b, b, and times of
			// zero or less yields nothing.
			foreach (var entry in lst)
				for (int i = 0; i < times; ++i)
					yield return entry;
		}

		public static DictionaryModel<K, V> GetModel<K, V>(this IDictionary<K, V> dictionary)
		{
			return new DictionaryModel<K, V>()
			{
				Keys = dictionary.Keys.ToArray<K>(),
				Values = dictionary.Values.ToArray<V>()
			};
		}

		public static void PopulateFromModel<K, V>(this IDictionary<K, V> dictionary, DictionaryModel<K, V> value)
		{
			// A null model or a null array leaves the dictionary unchanged.
			if (value == null || value.Keys == null || value.Values == null)
				return;

			// Only index pairs present in both arrays are applied; surplus keys or values are
			// ignored, and existing keys are overwritten.
			int count = Math.Min(value.Keys.Length, value.Values.Length);

			for (int i = 0; i < count; ++i)
			{
				K k = value.Keys[i];
				V v = value.Values[i];

				dictionary[k] = v;
			}
		}
	}
}
