// Stand-in for the GameAnalytics SDK (an analytics service that can't be had here): each event is
// printed and kept in order in GameAnalytics.events. Not the SDK.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public class GA_Progression
	{
		public enum GAProgressionStatus { GAProgressionStatusStart, GAProgressionStatusComplete, GAProgressionStatusFail }
	}

	public class GA_Setup
	{
		public enum GAGender { Male, Female }
	}

	public static class GameAnalytics
	{
		public static List<string> events = new List<string>();

		static void Record(string e)
		{
			events.Add(e);
			Console.WriteLine("[analytics] " + e);
		}

		public static void NewDesignEvent(string eventName, float eventValue) { Record("design " + eventName + " " + eventValue); }

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01)
		{
			Record("progression " + status.ToString().Replace("GAProgressionStatus", string.Empty) + " " + progression01);
		}

		public static void SetGender(GA_Setup.GAGender gender) { Record("gender " + gender); }
		public static void SetFacebookId(string facebookId) { Record("facebook id " + facebookId); }
	}
}
