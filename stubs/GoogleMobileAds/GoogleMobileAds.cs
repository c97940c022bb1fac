// Stand-in for Google's AdMob plug-in (an ad service that can't be had here): banners and
// interstitials are printed instead of shown, and raise the events a loaded ad would. Not the
// plug-in.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public readonly int width, height;
		public AdSize(int width, int height) { this.width = width; this.height = height; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		readonly string adUnitId;
		readonly AdSize size;
		readonly AdPosition position;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.size = size;
			this.position = position;
		}

		public void LoadAd(AdRequest request) { Console.WriteLine(string.Format("[admob] banner {0} ({1}x{2}) shown at the {3}", adUnitId, size.width, size.height, position)); }
		public void Destroy() { Console.WriteLine("[admob] banner " + adUnitId + " taken down"); }
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			// AdLoaded fires at once and AdFailedToLoad never fires; the real plug-in loads over
			// the network and answers later.
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (AdOpened != null) AdOpened(this, EventArgs.Empty);
			Console.WriteLine("[admob] interstitial ad " + adUnitId + " shown");
			// Closes at once; the real ad waits for the user.
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { }
	}
}
