// Stand-ins for the UnityScript and Boo runtime helpers that code converted from UnityScript calls:
// UnityScript.Lang.Array, UnityBuiltins.parseInt and Boo's RuntimeServices.EqualityOperator/ToBool.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public int length { get { return items.Count; } }
		public int Count { get { return items.Count; } }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public void Clear() { items.Clear(); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public void Add(object item) { items.Add(item); }
		public void Sort(Comparison<object> comparison) { items.Sort(comparison); }
	}

	public static class UnityBuiltins
	{
		// Like UnityScript's parseInt: the leading integer of the text, 0 when there is none.
		public static int parseInt(string s)
		{
			s = (s ?? string.Empty).Trim();
			int end = s.Length > 0 && (s[0] == '-' || s[0] == '+') ? 1 : 0;
			while (end < s.Length && char.IsDigit(s[end])) end++;
			int value;
			return int.TryParse(s.Substring(0, end), out value) ? value : 0;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo's ==: numbers compare by value whatever their type, other values with Equals.
		public static bool EqualityOperator(object a, object b)
		{
			if (a == null || b == null) return a == null && b == null;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}
		static bool IsNumber(object o) { return o is int || o is float || o is double || o is long || o is short || o is byte; }
		public static bool ToBool(object o)
		{
			if (o == null) return false;
			if (o is bool) return (bool)o;
			if (o is string) return ((string)o).Length > 0;
			if (IsNumber(o)) return Convert.ToDouble(o) != 0;
			return true;
		}
	}
}
