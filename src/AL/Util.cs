using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using LitJson;

namespace AL
{
	/// <summary>
	/// Loaded data (JSON decoded to Dictionary&lt;string, object&gt;, List&lt;object&gt; and plain values) is
	/// copied into typed objects by field name: GetFields fills one object, GetDictFields and
	/// GetListFields fill collections of them. Values are converted to the field's type; keys
	/// that name no public field are skipped, and fields without a key keep their value.
	/// </summary>
	public static class Util
	{
		public static long Millis { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

		public static void GetFields(object target, object source)
		{
			IDictionary d = source as IDictionary;
			if (target == null || d == null)
				return;
			Type t = target.GetType();
			foreach (DictionaryEntry e in d)
			{
				FieldInfo f = t.GetField(Convert.ToString(e.Key), BindingFlags.Public | BindingFlags.Instance);
				if (f != null && !f.IsInitOnly)
					f.SetValue(target, To(e.Value, f.FieldType));
			}
		}

		/// <summary>
		/// Each entry of objs becomes dict[key] = value, the key converted to K and the value to V.
		/// </summary>
		public static void GetDictFields<V, K>(Dictionary<K, V> dict, object objs)
		{
			IDictionary d = objs as IDictionary;
			if (d == null)
				return;
			foreach (DictionaryEntry e in d)
				dict[(K)To(e.Key, typeof(K))] = (V)To(e.Value, typeof(V));
		}

		public static void GetListFields<T>(List<T> list, object objs)
		{
			IEnumerable items = objs is IDictionary ? ((IDictionary)objs).Values : objs as IList;
			if (items == null)
				return;
			foreach (object o in items)
				list.Add((T)To(o, typeof(T)));
		}

		public static void ForEach<K, V>(IDictionary<K, V> dict, Action<K, V> action)
		{
			foreach (KeyValuePair<K, V> kv in dict)
				action(kv.Key, kv.Value);
		}

		static object To(object v, Type t)
		{
			if (v == null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (t.IsEnum)
				return v is string ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, Convert.ToInt64(v));
			if (t == typeof(string))
				return v is string ? v : Convert.ToString(v, CultureInfo.InvariantCulture);
			if (t.IsPrimitive || t == typeof(decimal))
				return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
			if (t.IsArray && v is IList)
			{
				IList src = (IList)v;
				Array a = Array.CreateInstance(t.GetElementType(), src.Count);
				for (int i = 0; i < src.Count; ++i)
					a.SetValue(To(src[i], t.GetElementType()), i);
				return a;
			}
			if (t.IsInstanceOfType(v) && (t.IsInterface || !t.IsGenericType))
				return v;
			object o = Activator.CreateInstance(t);
			if (o is IDictionary && v is IDictionary)
			{
				Type[] kv = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(object), typeof(object) };
				foreach (DictionaryEntry e in (IDictionary)v)
					((IDictionary)o)[To(e.Key, kv[0])] = To(e.Value, kv[1]);
			}
			else if (o is IList && v is IList)
			{
				Type et = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
				foreach (object e in (IList)v)
					((IList)o).Add(To(e, et));
			}
			else
				GetFields(o, v);
			return o;
		}

		#region JSON
		/// <summary>
		/// Objects become Dictionary&lt;string, object&gt; (keys in file order), arrays List&lt;object&gt;,
		/// numbers int, long or double.
		/// </summary>
		public static object JsonDecode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			JsonReader r = new JsonReader(json);
			r.Read();
			return Read(r);
		}

		static object Read(JsonReader r)
		{
			switch (r.Token)
			{
				case JsonToken.ObjectStart:
					var d = new Dictionary<string, object>();
					while (r.Read() && r.Token != JsonToken.ObjectEnd)
					{
						string key = (string)r.Value;
						r.Read();
						d[key] = Read(r);
					}
					return d;
				case JsonToken.ArrayStart:
					var l = new List<object>();
					while (r.Read() && r.Token != JsonToken.ArrayEnd)
						l.Add(Read(r));
					return l;
				default:
					return r.Value;
			}
		}

		public static string JsonEncode(object o)
		{
			JsonWriter w = new JsonWriter();
			Write(w, o);
			return w.ToString();
		}

		/// <summary>The same as JsonEncode; an object is written as its public fields.</summary>
		public static string JsonEncode2(object o)
		{
			return JsonEncode(o);
		}

		static void Write(JsonWriter w, object o)
		{
			if (o == null) w.Write((string)null);
			else if (o is string) w.Write((string)o);
			else if (o is bool) w.Write((bool)o);
			else if (o is Enum) w.Write(Convert.ToInt32(o));
			else if (o is int || o is short || o is byte || o is sbyte || o is ushort) w.Write(Convert.ToInt32(o));
			else if (o is long || o is uint) w.Write(Convert.ToInt64(o));
			else if (o is ulong) w.Write((ulong)o);
			else if (o is float || o is double || o is decimal) w.Write(Convert.ToDouble(o));
			else if (o is IDictionary)
			{
				w.WriteObjectStart();
				foreach (DictionaryEntry e in (IDictionary)o)
				{
					w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture));
					Write(w, e.Value);
				}
				w.WriteObjectEnd();
			}
			else if (o is IEnumerable)
			{
				w.WriteArrayStart();
				foreach (object e in (IEnumerable)o)
					Write(w, e);
				w.WriteArrayEnd();
			}
			else
			{
				w.WriteObjectStart();
				foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					w.WritePropertyName(f.Name);
					Write(w, f.GetValue(o));
				}
				w.WriteObjectEnd();
			}
		}
		#endregion

		#region Bytes and files
		public static byte[] Utf8Encode(string s) { return Encoding.UTF8.GetBytes(s); }
		public static string Utf8Decode(byte[] b) { return Encoding.UTF8.GetString(b); }

		/// <summary>
		/// The saved files' light scrambling: bits 0 and 2 of each byte flipped, so ASCII text stays
		/// ASCII (ShopObject keeps the result as a string). Decoding is the same step again.
		/// </summary>
		public static byte[] ALEEncode(byte[] b)
		{
			byte[] r = new byte[b.Length];
			for (int i = 0; i < b.Length; ++i)
				r[i] = (byte)(b[i] ^ 0x05);
			return r;
		}

		public static byte[] ALEDecode(byte[] b) { return ALEEncode(b); }

		/// <summary>Null when the file is missing.</summary>
		public static byte[] ReadFile(string path)
		{
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		/// <summary>makeDir: create the file's folder first.</summary>
		public static void WriteFile(string path, byte[] data, bool makeDir)
		{
			if (makeDir)
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllBytes(path, data);
		}
		#endregion
	}
}
