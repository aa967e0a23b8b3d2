// Stand-in for Firebase Analytics: LogEvent records the events in a static list, nothing is sent. Not the plug-in's code; written from the game's calls.
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		/// <summary>Logged events, as "name" or "name parameter=value".</summary>
		public static readonly List<string> Events = new List<string>();

		public static void LogEvent(string name) { Events.Add(name); }
		public static void LogEvent(string name, string parameterName, string parameterValue) { Events.Add(name + " " + parameterName + "=" + parameterValue); }
		public static void LogEvent(string name, string parameterName, long parameterValue) { Events.Add(name + " " + parameterName + "=" + parameterValue); }
		public static void LogEvent(string name, string parameterName, int parameterValue) { Events.Add(name + " " + parameterName + "=" + parameterValue); }
		public static void LogEvent(string name, string parameterName, double parameterValue) { Events.Add(name + " " + parameterName + "=" + parameterValue.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}
}
