using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A dictionary kept as a serializable list of pairs. Subclasses supply the list and the write;
	/// the indexer looks a key up over the pairs and gives the default value for a missing key.
	/// </summary>
	public abstract class UnityDictionary<K, V>
	{
		protected abstract List<UnityKeyValuePair<K, V>> KeyValuePairs { get; set; }

		protected abstract void SetKeyValuePair(K k, V v);

		public V this[K key]
		{
			get
			{
				UnityKeyValuePair<K, V> pair = KeyValuePairs.Find(x => Equals(x.Key, key));
				return pair == null ? default(V) : pair.Value;
			}
			set
			{
				SetKeyValuePair(key, value);
			}
		}
	}
}
