// SteppyAds provider over the Yodo1 SDK: Yodo1Control shows the ads and translates the SDK's
// events into SteppyAds state strings, which are handed on to the hub's listeners.
public class AdProvider_Yodo1_UnityPlugin : SteppyAds.AdProvider
{
	/// <summary>
	/// Each listener stays null until its Set...Listener call, and the event handlers below forward
	/// nothing while it is.
	/// </summary>
	private SteppyAds.AdListener incentivisedListener;
	private SteppyAds.AdListener interstitialListener;

	public void Initialise()
	{
	}

	public void Update()
	{
	}

	public void SetIncentivisedDisplayListener(SteppyAds.AdListener listener)
	{
		incentivisedListener = listener;
		// Assigning with = replaces any handler Yodo1Control held before.
		Yodo1Control.yodo1RewardVideoDelegate = OnRewardVideoEvent;
	}

	public bool IsIncentivisedAvailable()
	{
		return Yodo1Control.VideoIsReady();
	}

	public void ShowIncentivised()
	{
		Yodo1Control.ShowVideo();
	}

	public void FetchIncentivised()
	{
	}

	public void SetInterstitialDisplayListener(SteppyAds.AdListener listener)
	{
		interstitialListener = listener;
		Yodo1Control.yodo1InterstitialAdDelegate = OnInterstitialEvent;
	}

	public bool IsInterstitialAvailable()
	{
		return Yodo1Control.InterstitialIsReady();
	}

	public void ShowInterstitial()
	{
		Yodo1Control.ShowInterstitial();
	}

	public void FetchInterstitial()
	{
	}

	public void TestSuite()
	{
	}

	/// <summary>
	/// This provider never offers promos.
	/// </summary>
	public bool IsPromoAvailable(string name)
	{
		return false;
	}

	public void ShowPromo(string name)
	{
	}

	public string GetProviderName()
	{
		return "Yodo1";
	}

	private void OnRewardVideoEvent(string state)
	{
		if (incentivisedListener != null)
		{
			// The SDK's state string is passed on unchanged, together with the provider name.
			incentivisedListener(state, GetProviderName());
		}
	}

	private void OnInterstitialEvent(string state)
	{
		if (interstitialListener != null)
		{
			interstitialListener(state, GetProviderName());
		}
	}
}
