// Stand-in for UnityScript's runtime (namespace UnityScript.Lang), which can't be had here: the
// Array that VarHolder builds and the parse functions that PlayerPrefsX calls.
using System.Globalization;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly object[] items;
		public Array(params object[] items) { this.items = items; }
		public object this[int index] { get => items[index]; set => items[index] = value; }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value, CultureInfo.InvariantCulture);
		public static float parseFloat(string value) => float.Parse(value, CultureInfo.InvariantCulture);
	}
}
