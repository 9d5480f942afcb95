// Stand-in for Unity's analytics and remote settings (UnityEngine.Analytics, RemoteSettings): events
// are recorded in the log, not sent; remote settings answer their defaults.
namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class AnalyticsEvent
	{
		static AnalyticsResult Record (string eventName, string level)
		{
			Debug.Log ("[Analytics] " + eventName + " " + level);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult LevelStart (string levelName) { return Record ("level_start", levelName); }

		public static AnalyticsResult LevelComplete (string levelName) { return Record ("level_complete", levelName); }

		public static AnalyticsResult LevelFail (string levelName) { return Record ("level_fail", levelName); }

		public static AnalyticsResult LevelQuit (string levelName) { return Record ("level_quit", levelName); }
	}
}

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public static string GetString (string key, string defaultValue = "") { return defaultValue; }
	}
}
