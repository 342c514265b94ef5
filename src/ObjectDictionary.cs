/*
 * Stores string-keyed Object entries in a serialized list and exposes them to the base class as
 * pairs. SetKeyValuePair replaces the entry with key k, removes it when v is null, and appends
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectDictionary : UnityDictionary<Object>
{
	public List<ObjectKvp> values;

	protected override List<UnityKeyValuePair<string, Object>> KeyValuePairs
	{
		get
		{
			return values.ConvertAll<UnityKeyValuePair<string, Object>>(x => x);
		}
		set
		{
			if (value == null)
			{
				values = new List<ObjectKvp>();
				return;
			}
			values = value.ConvertAll<ObjectKvp>(x => new ObjectKvp(x.Key, x.Value));
		}
	}

	protected override void SetKeyValuePair(string k, Object v)
	{
		int index = values.FindIndex(x => x.Key == k);
		if (index != -1)
		{
			if (v == null)
			{
				values.RemoveAt(index);
				return;
			}
			values[index] = new ObjectKvp(k, v);
			return;
		}
		values.Add(new ObjectKvp(k, v));
	}
}
