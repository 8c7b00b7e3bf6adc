using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace AL.Extends
{
	/// <summary>
	/// Extensions that LDHandler uses (through using AL.Extends).
	/// </summary>
	public static class LDExtends
	{
		/// <summary>
		/// Swaps bits a and b of v; swapping the same pair again undoes it.
		/// </summary>
		public static long SwapBit(this long v, int a, int b)
		{
			long bitA = (v >> a) & 1L;
			long bitB = (v >> b) & 1L;
			if (bitA != bitB)
				v ^= (1L << a) | (1L << b);
			return v;
		}

		public static void ForEach(this IList list, Action<object> action)
		{
			foreach (object o in list)
				action(o);
		}

		/// <summary>
		/// "0.1,0.25,0.5" gives [0.1, 0.25, 0.5]; an empty string gives an empty list.
		/// </summary>
		public static List<double> GetDoubles(this string s)
		{
			List<double> ret = new List<double>();
			if (string.IsNullOrEmpty(s))
				return ret;
			foreach (string part in s.Split(','))
				ret.Add(double.Parse(part.Trim(), CultureInfo.InvariantCulture));
			return ret;
		}
	}
}
