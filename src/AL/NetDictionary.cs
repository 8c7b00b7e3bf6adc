using System;
using System.Collections;
using System.Collections.Generic;

namespace AL
{
	/// <summary>
	/// A dictionary of server elements. UpdateValues merges a received dictionary into it: a key
	/// already held updates that element in place (its links, such as User, stay); a new key adds a
	/// new element. Keys not in the received data are kept. Received keys (often strings in JSON)
	/// are converted to TKey.
	/// </summary>
	public class NetDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TValue : NetElement, new()
	{
		public void UpdateValues(IDictionary d, Action<TValue> cb = null)
		{
			if (d == null)
				return;
			foreach (DictionaryEntry e in d)
				UpdateValue(e.Key, e.Value, cb);
		}

		public TValue UpdateValue(object key, object d, Action<TValue> cb = null)
		{
			TKey k = key is TKey ? (TKey)key : (TKey)Convert.ChangeType(key, typeof(TKey));
			TValue v;
			if (!TryGetValue(k, out v))
			{
				v = new TValue();
				Add(k, v);
			}
			v.GetFields(d);
			if (cb != null)
				cb(v);
			v.OnUpdated();
			return v;
		}
	}
}
