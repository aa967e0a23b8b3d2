// Stand-in for the Unity engine (UnityEngine.dll): the UnityEngine.Assertions and UnityEngine.UI namespaces the game names in using lines. Not Unity's code; written from the game's calls.
using System;

namespace UnityEngine.Assertions
{
	// Unity strips assertions from release builds unless UNITY_ASSERTIONS is set; here they log an error.
	public static class Assert
	{
		public static void IsTrue(bool condition) { IsTrue(condition, null); }
		public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed. " + message); }
		public static void IsFalse(bool condition) { IsTrue(!condition, null); }
		public static void IsNotNull(object value) { IsTrue(!(value == null || value is Object o && o == null), "Value was Null"); }
		public static void AreEqual<T>(T expected, T actual) { IsTrue(Equals(expected, actual), "Values are not equal. Expected: " + expected + " == " + actual); }
	}
}

namespace UnityEngine.UI
{
	// uGUI is not used by the game (it draws with NGUI); the namespace holds only a text widget.
	public class Text : Behaviour
	{
		public string text { get; set; } = "";
	}
}
