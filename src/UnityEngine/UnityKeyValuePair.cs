/*
 * Key/value pair types with virtual Key and Value. UnityNameValuePair stores its key in the public
 * name field, and because the base constructor assigns Key through the override, name receives the
 * key.
 */
namespace UnityEngine
{
	public class UnityNameValuePair<V> : UnityKeyValuePair<string, V>
	{
		public string name;

		public UnityNameValuePair()
		{
		}

		public UnityNameValuePair(string key, V value) : base(key, value)
		{
		}

		public override string Key
		{
			get { return name; }
			set { name = value; }
		}
	}

	public class UnityKeyValuePair<K, V>
	{
		public UnityKeyValuePair()
		{
			Key = default(K);
			Value = default(V);
		}

		public UnityKeyValuePair(K key, V value)
		{
			Key = key;
			Value = value;
		}

		public virtual K Key { get; set; }

		public virtual V Value { get; set; }
	}

	public abstract class UnityDictionary<V> : UnityDictionary<string, V>
	{
	}
}
