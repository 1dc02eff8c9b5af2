using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LANNOLIX.Collections.Reorderable
{
	/// <summary>
	/// A dictionary that Unity serializes as a reorderable list of TKvp entries; the lookup is
	/// rebuilt from them after each load, in list order.
	/// </summary>
	[Serializable]
	public abstract class ReorderableDictionary<TKey, TValue, TKvp> : IEnumerable<KeyValuePair<TKey, TValue>>, ISerializationCallbackReceiver
		where TKvp : ReorderableDictionary<TKey, TValue, TKvp>.BKvp
	{
		[Serializable]
		public class BKvp
		{
			public TKey key;
			public TValue value;
		}

		[SerializeField]
		List<TKvp> entries = new List<TKvp>();

		Dictionary<TKey, TValue> lookup = new Dictionary<TKey, TValue>();

		/// <summary>
		/// A key, made from one that an earlier entry already holds, that no entry holds.
		/// </summary>
		public abstract TKey GetUniqueKey(TKey duplicateKey);

		/// <summary>
		/// The key with the first free " 1", " 2", ... appended, e.g. "dev" gives "dev 1".
		/// </summary>
		protected string GetUniqueKeyString(string duplicateKey)
		{
			for (int n = 1; ; n++)
			{
				string key = duplicateKey + " " + n;
				if (!entries.Exists(e => Equals(e.key, key)))
				{
					return key;
				}
			}
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return lookup.TryGetValue(key, out value);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return entries.Select(e => new KeyValuePair<TKey, TValue>(e.key, e.value)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// An entry whose key an earlier entry holds, as when the inspector's "+" copies the last
		/// entry, takes the key that GetUniqueKey returns.
		/// </summary>
		public void OnAfterDeserialize()
		{
			lookup.Clear();
			foreach (TKvp entry in entries)
			{
				if (lookup.ContainsKey(entry.key))
				{
					entry.key = GetUniqueKey(entry.key);
				}
				lookup[entry.key] = entry.value;
			}
		}
	}
}
