/*
 * Holds a static list of ad providers and offers one call surface for rewarded video, interstitial
 * and cross-promo ads. Providers should be registered before Initialise, which initialises each
 * one and connects its callbacks to private forwarders. The forwarders pass events to one
 * app-level listener per ad type. Availability and show calls go through providers in registration
 * order; fetch, update and test calls reach every provider.
 */
using UnityEngine;

public static class SteppyAds
{
	public delegate void AdListener(string state, string tag);

	public interface AdProvider
	{
		void Initialise ();
		void Update ();

		void SetIncentivisedDisplayListener(AdListener listener);
		bool IsIncentivisedAvailable ();
		void ShowIncentivised ();
		void FetchIncentivised ();

		void SetInterstitialDisplayListener(AdListener listener);
		bool IsInterstitialAvailable ();
		void ShowInterstitial ();
		void FetchInterstitial ();

		void TestSuite ();

		bool IsPromoAvailable (string name);
		void ShowPromo (string name);

		string GetProviderName ();
	}

	public const string SHOW = "show";
	public const string AVAILABLE = "available";
	public const string HIDE = "hide";
	public const string SHOW_FAILED = "failed";
	public const string FETCH_FAILED = "fetch_failed";
	public const string AUDIO_STARTING = "audio_starting";
	public const string AUDIO_FINISHED = "audio_finished";

	public const string INCENTIVIZED_RESULT_COMPLETE = "incentivized_result_complete";
	public const string INCENTIVIZED_RESULT_INCOMPLETE = "incentivized_result_incomplete";


	private static bool mIsInitalised = false;
	private static System.Collections.Generic.List<AdProvider> mProviders = new System.Collections.Generic.List<AdProvider> ();


	public static void RegisterProvider (AdProvider provider)
	{
		// A late registration is logged but still added; the provider is then neither initialised
		// nor connected to the forwarding callbacks.
		if (mIsInitalised)
		{
			Debug.LogError("Trying to register AdProvider " + provider.GetProviderName() + " but the ad service has already been initalised. Registration will continue, but you will have to initalise the provider yourself.");
		}
		// The same provider instance is never added twice.
		if (mProviders.Contains (provider))
		{
			Debug.LogError("Trying to register AdProvider " + provider.GetProviderName() + " multiple times");
			return;
		}
		mProviders.Add (provider);
	}


	public static void Initialise ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			mProviders[i].Initialise();
			// Providers call the private forwarders instead of the app listener, so the app can
			// replace its listener at any time.
			mProviders[i].SetIncentivisedDisplayListener(VideoAdCallback);
			mProviders[i].SetInterstitialDisplayListener(InterstialAdCallback);
		}
		mIsInitalised = true;
	}

	public static void Update ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			mProviders[i].Update();
		}
	}

	///video advertising

	public static AdListener mIncentivisedListener;

	public static void SetIncentivisedDisplayListener (AdListener listener)
	{
		mIncentivisedListener = listener;
	}

	public static bool IsIncentivisedAvailable ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			if(mProviders[i].IsIncentivisedAvailable())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the first provider that has a video ready shows it; returns false when none does.
	/// </summary>
	public static bool ShowIncentivised ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			if(mProviders[i].IsIncentivisedAvailable())
			{
				mProviders[i].ShowIncentivised();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks every provider to load a video, whether or not one is already available.
	/// </summary>
	public static void FetchIncentivised ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			mProviders[i].FetchIncentivised();
		}
	}

	private static void VideoAdCallback(string state, string tag)
	{
		// Events are dropped while no app listener is set.
		if (mIncentivisedListener != null)
		{
			mIncentivisedListener(state, tag);
		}
	}

	///interstitial advertising

	public static AdListener mInterstitialListener;

	public static void SetInterstitialDisplayListener (AdListener listener)
	{
		mInterstitialListener = listener;
	}

	public static bool IsInterstitialAvailable ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			if(mProviders[i].IsInterstitialAvailable())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same first-available-provider rule as ShowIncentivised.
	/// </summary>
	public static bool ShowInterstitial ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			if(mProviders[i].IsInterstitialAvailable())
			{
				mProviders[i].ShowInterstitial();
				return true;
			}
		}
		return false;
	}

	public static void FetchInterstitial ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			mProviders[i].FetchInterstitial();
		}
	}

	private static void InterstialAdCallback(string state, string tag)
	{
		if (mInterstitialListener != null)
		{
			mInterstitialListener(state, tag);
		}
	}

	///testsuite
	public static void TestSuite ()
	{
		for(int i = 0; i < mProviders.Count; i++)
		{	
			mProviders[i].TestSuite();
		}
	}


	//cross promos
	public static bool IsPromoAvailable (string name)
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			if(mProviders[i].IsPromoAvailable(name))
			{
				return true;
			}
		}



		// Logged only when no provider has the named promo.
		Debug.Log ("Ad Prefs promo '" + name + "' not available");

		return false;
	}

	public static void ShowPromo (string name)
	{
		for(int i = 0; i < mProviders.Count; i++)
		{
			// Unlike the show methods above, this does not stop at the first match: every provider
			// that has the promo is asked to show it.
			if(mProviders[i].IsPromoAvailable(name))
			{
				mProviders[i].ShowPromo(name);
			}
		}
	}

	private static SteppyAds.AdListener savedIncentivisedListener;
	private static SteppyAds.AdListener savedInterstitialListener;

	public static string GetCurrentPromo ()
	{
		// Players still within hoursForStarterPack hours of first play get the starter pack;
		// everyone else gets the extra coins promo.
		if(Inventory.Instance.StartedPlayingAtTime.TimeSince.TotalHours <= Game.Instance.adPrefs.hoursForStarterPack)
		{
			return "starterPack";
		}
		return "extraCoins";
	}
}
