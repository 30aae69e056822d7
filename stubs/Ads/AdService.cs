// Stand-in for the ad service, not the service itself: it shows nothing, says on the console what
// played, and reports every trailer as watched to the end.
using System;

namespace Ads
{
	public static class AdService
	{
		public static void ShowTrailer (Action<bool> finished)
		{
			Console.WriteLine("ad service: trailer played to the end");
			finished(true);
		}

		public static void ShowInterstitial ()
		{
			Console.WriteLine("ad service: interstitial played");
		}
	}
}
