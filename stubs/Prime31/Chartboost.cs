// Stand-in for Prime31's Chartboost plug-in (an ad service that can't be had here): an interstitial
// is cached per location and printed when shown. Not the plug-in.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class Chartboost
	{
		static HashSet<string> cached = new HashSet<string>();

		public static event Action<string, string> didFinishInterstitialEvent;

		public static void init(string appIdAndroid, string appSignatureAndroid, string appIdIOS, string appSignatureIOS, bool shouldRequestInterstitialsInFirstSession)
		{
			Console.WriteLine("[chartboost] started for app " + appIdAndroid);
		}

		public static void cacheInterstitial(string location) { cached.Add(location); }

		public static bool hasCachedInterstitial(string location) { return cached.Contains(location); }

		public static void showInterstitial(string location)
		{
			if (!cached.Remove(location)) return;
			Console.WriteLine("[chartboost] interstitial ad shown at location " + location);
			if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(location, "closed");
		}
	}
}
