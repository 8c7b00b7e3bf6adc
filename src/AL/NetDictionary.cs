using System;
using System.Collections;
using System.Collections.Generic;

namespace AL
{
	/// <summary>
	/// A dictionary of server elements. UpdateValues takes a received dictionary as the whole set: a
	/// key already held updates that element in place (its links, such as User, stay); a new key adds
	/// a new element; a key the received data lacks is removed (UpdateValue updates one element and
	/// keeps the rest). Received keys (often strings in JSON) are converted to TKey.
	/// </summary>
	public class NetDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TValue : NetElement, new()
	{
		public void UpdateValues(IDictionary d, Action<TValue> cb = null)
		{
			if (d == null)
				return;
			var received = new HashSet<TKey>();
			foreach (DictionaryEntry e in d)
				received.Add(Key(e.Key));
			foreach (TKey k in new List<TKey>(Keys))
				if (!received.Contains(k))
					Remove(k);
			foreach (DictionaryEntry e in d)
				UpdateValue(e.Key, e.Value, cb);
		}

		public TValue UpdateValue(object key, object d, Action<TValue> cb = null)
		{
			TKey k = Key(key);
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

		static TKey Key(object key) { return key is TKey ? (TKey)key : (TKey)Convert.ChangeType(key, typeof(TKey)); }
	}
}
