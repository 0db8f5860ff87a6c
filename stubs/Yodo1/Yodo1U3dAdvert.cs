// Stand-in for the Yodo1 SDK's Yodo1Unity.Yodo1U3dAdvert: ads are ready once the SDK is initialised, and showing one reports ShowSuccess, Finish and Close at once.
namespace Yodo1Unity
{
	public static class Yodo1U3dAdvert
	{
		static Yodo1U3dAdvertDelegate.RewardVideoDelegate rewardVideoDelegate;
		static Yodo1U3dAdvertDelegate.InterstitialAdDelegate interstitialAdDelegate;

		public static void SetRewardVideoDelegate(Yodo1U3dAdvertDelegate.RewardVideoDelegate callback)
		{
			rewardVideoDelegate = callback;
		}

		public static void SetInterstitialAdDelegate(Yodo1U3dAdvertDelegate.InterstitialAdDelegate callback)
		{
			interstitialAdDelegate = callback;
		}

		public static bool VideoIsReady()
		{
			return Yodo1U3dSDK.IsInitialized;
		}

		public static bool InterstitialIsReady()
		{
			return Yodo1U3dSDK.IsInitialized;
		}

		public static void ShowRewardVideo()
		{
			if (rewardVideoDelegate != null)
			{
				Show(VideoIsReady(), rewardVideoDelegate.Invoke);
			}
		}

		public static void ShowInterstitialAd()
		{
			if (interstitialAdDelegate != null)
			{
				Show(InterstitialIsReady(), interstitialAdDelegate.Invoke);
			}
		}

		/// <summary>
		/// All of these events reach the delegate at once, inside the Show call, in this order; the
		/// real SDK reports them later, as the ad is shown and closed.
		/// </summary>
		static void Show(bool ready, System.Action<Yodo1U3dConstants.AdEvent> report)
		{
			if (!ready)
			{
				report(Yodo1U3dConstants.AdEvent.AdEventShowFail);
				return;
			}
			report(Yodo1U3dConstants.AdEvent.AdEventShowSuccess);
			report(Yodo1U3dConstants.AdEvent.AdEventFinish);
			report(Yodo1U3dConstants.AdEvent.AdEventClose);
		}
	}
}
