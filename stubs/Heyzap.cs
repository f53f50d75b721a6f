// Stand-in for the Heyzap ad SDK, which is not on this machine: no network and no rewards of its
// own. Start makes an interstitial ready, Fetch a rewarded video; Show of a ready ad covers the app
// (it goes to the background and back, as on a phone) and tells the listener "show",
// "incentivized_result_complete" for a rewarded video, and "hide". Each call prints one line.
using System;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int flags)
		{
			Console.WriteLine("Heyzap started: " + publisherId);
			HZInterstitialAd.ready = true;
			HZIncentivizedAd.ready = false;
		}

		public static void ShowMediationTestSuite()
		{
			Console.WriteLine("Heyzap mediation test suite shown");
		}
	}

	public class HZAd<T>
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		static AdDisplayListener listener;

		internal static bool ready;

		public static void SetDisplayListener(AdDisplayListener adListener)
		{
			listener = adListener;
		}

		public static bool IsAvailable()
		{
			return ready;
		}

		protected static void Tell(string adState)
		{
			listener?.Invoke(adState, "");
		}

		public static void Show()
		{
			bool video = typeof(T) == typeof(HZIncentivizedAd);
			Console.WriteLine((video ? "rewarded video" : "interstitial") + (ready ? " shown" : " not ready"));
			if (!ready)
			{
				return;
			}
			ready = false;
			Tell("show");
			Engine.Send("OnApplicationPause", true);
			if (video)
			{
				Tell("incentivized_result_complete");
			}
			Engine.Send("OnApplicationPause", false);
			ready |= !video;
			Tell("hide");
		}
	}

	public class HZInterstitialAd : HZAd<HZInterstitialAd>
	{
	}

	public class HZIncentivizedAd : HZAd<HZIncentivizedAd>
	{
		public static void Fetch()
		{
			Console.WriteLine("rewarded video fetched");
			ready = true;
			Tell("available");
		}
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HZBannerAd
	{
		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Console.WriteLine("banner shown at the " + options.Position);
		}
	}
}
