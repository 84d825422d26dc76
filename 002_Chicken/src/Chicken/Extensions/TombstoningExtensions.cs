using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Chicken.Screens;

namespace Chicken.Extensions
{
	/// When tombstoning, state isn't saved if the screen it was declared in has been exited already.
	/// The game screen is created once and is never disposed. Because of this, the usual StoreState/RestoreState doesn't work for our
	/// components. To work around the tombstoning issues, we use these extensions to store the state and
	/// to retrieve it manually from the component.
	/// 
	/// The state is stored in the TombstonedState/GameplayState dictionaries of GameComponents.
	public static class TombstoningExtensions
	{
		/// <summary>
		/// A missing key returns default(T), and a stored value of another type throws on the cast.
		/// With remove true, a value can be read only once.
		/// </summary>
		public static T GetTombstoned<T>(this object obj, string name = "", bool remove = true)
		{
			string key = Key(obj, name);
			var state = GameComponents.Instance;
			var dict = state.TombstonedState;

			if (dict.ContainsKey(key))
			{
				T ret = (T)dict[key];
				if (remove)
				{
					dict.Remove(key);
				}

				return ret;
			}

			return default(T);
		}


		public static T GetTombstoned<T>(this object obj, bool remove)
		{
			return GetTombstoned<T>(obj, "", remove);
		}

		public static void StoreForTombstoning(this object obj, string name, object state)
		{
			GameComponents components = GameComponents.Instance;

			components.TombstonedState[Key(obj, name)] = state;
		}

		public static bool HasTombstonedData(this object obj, string name = "")
		{
			GameComponents components = GameComponents.Instance;
			var dict = components.TombstonedState;

			return dict.ContainsKey(Key(obj, name));
		}

		/// <summary>
		/// Writes to GameplayState, which HasTombstonedData and GetTombstoned do not look at.
		/// </summary>
		public static void StoreGameplayData<T>(this object obj, string name, T data)
		{
			string key = Key(obj, name);
			GameComponents components = GameComponents.Instance;

			components.GameplayState[key] = data;
		}

		public static void StoreGameplayData<T>(this object obj, T data)
		{
			StoreGameplayData(obj, "", data);
		}

		public static bool HasTombstonedOrGameplayData(this object obj, string name)
		{
			return HasTombstonedData(obj, name) || GameComponents.Instance.GameplayState.ContainsKey(Key(obj, name));
		}

		/// <summary>
		/// When the key is present, the value is removed by default, as in GetTombstoned.
		/// </summary>
		public static T GetTombstonedOrDefault<T>(this object obj, string name, T desiredDefault = default(T), bool remove = true)
		{
			if (HasTombstonedData(obj, name))
				return GetTombstoned<T>(obj, name, remove);

			return desiredDefault;
		}

		public static void StoreForTombstoning(this object obj, object state)
		{ StoreForTombstoning(obj, "", state); }


		/// <summary>
		/// Only the short type name is used. All instances of a class share entries, and same-named
		/// classes in different namespaces collide.
		/// </summary>
		private static string Key(object obj, string name)
		{ return obj.GetType().Name + ":" + name; }
	}
}
