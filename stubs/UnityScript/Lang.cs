// Stand-in for UnityScript's runtime library (UnityScript.Lang): the growable Array and parseInt that
// the game's scripts call. Not UnityScript's code.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : List<object>
	{
		public int length { get { return Count; } }
		public void Push(object value) { Add(value); }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(int value) { return value; }
		public static int parseInt(string value) { return int.Parse(value); }
	}
}
