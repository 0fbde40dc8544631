// Stand-in for the phone's ad service (GoogleMobileAds.Api): it shows no ads and prints a line when a
// banner is loaded or destroyed.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top }

	public class AdSize {
		// A smart banner takes its size from the screen; the stand-in draws nothing, so its height is 0.
		public static readonly AdSize SmartBanner = new AdSize();
		public int Height;
	}

	public class AdRequest {
		public List<string> TestDevices = new List<string>();

		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView {
		readonly AdPosition position;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			this.position = position;
		}

		public void LoadAd(AdRequest request) => Console.WriteLine("banner: loaded at " + position);

		public void Destroy() => Console.WriteLine("banner: destroyed");
	}
}
