/*
 * Adapts Unity Ads to the SteppyAds.AdProvider interface. Rewarded video and interstitials each
 * use one fixed placement, and promos use a placement named by the caller. Each Show method checks
 * readiness, sends "show" to its listener, then registers a result callback that turns the
 * ShowResult into an event string for that same listener. Listeners are optional, and events are
 * dropped while one is unset.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdProvider_Unity : SteppyAds.AdProvider
{

    private const string provider = "UnityAds";
    /// <summary>
    /// Receives rewarded-video events from ShowIncentivised and OnVideoResult; null means those
    /// events are silently skipped.
    /// </summary>
    private SteppyAds.AdListener VideoListener;
    private SteppyAds.AdListener InterstitialListener;

    public AdProvider_Unity(){}

    public string GetProviderName()
    {
        return provider;
    }

    public void Initialise()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    public bool IsIncentivisedAvailable()
    {
        return Advertisement.IsReady("rewardedVideoPromoPlacement");
    }

    public bool IsInterstitialAvailable()
    {
        return Advertisement.IsReady("video");
    }

    public void SetIncentivisedDisplayListener(SteppyAds.AdListener listener)
    {
        VideoListener = listener;
    }

    public void SetInterstitialDisplayListener(SteppyAds.AdListener listener)
    {
        InterstitialListener = listener;
    }

    public void ShowIncentivised()
    {
        // Returning early when not ready means neither the "show" event nor any result callback
        // fires.
        if (!IsIncentivisedAvailable()) {return;}

        // "show" is sent before Advertisement.Show, so the listener hears it even when the ad
        // later reports Failed.
        if (VideoListener != null){VideoListener("show",provider);}

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnVideoResult;
        Advertisement.Show("rewardedVideoPromoPlacement",options);
    }

    public void ShowInterstitial()
    {
        if (!IsInterstitialAvailable()) {return;}

        if (InterstitialListener != null){InterstitialListener("show",provider);}

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnInterstitialResult;
        Advertisement.Show("video",options);
    }

    public bool IsPromoAvailable(string name)
    {
        return Advertisement.IsReady(name);
    }

    public void ShowPromo(string name)
    {
        if (!IsPromoAvailable(name)) {return;}

        // Promos reuse the interstitial listener and result handler, so their events look the same
        // as an interstitial's.
        if (InterstitialListener != null){InterstitialListener("show",provider);}

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnInterstitialResult;
        Advertisement.Show(name,options);
    }

    private void OnVideoResult(ShowResult result)
    {
        if (VideoListener == null) return;
        switch(result)
        {
            // Finished gives the complete event and Skipped the incomplete one, letting the
            // listener tell a watched video from a skipped one.
            case ShowResult.Finished: VideoListener("incentivized_result_complete",provider);break;
            case ShowResult.Skipped: VideoListener("incentivized_result_incomplete",provider);break;
            case ShowResult.Failed: VideoListener("failed",provider);break;
        }
    }

    private void OnInterstitialResult(ShowResult result)
    {
        if (InterstitialListener == null) return;
        switch(result)
        {
            // Finished and Skipped both produce "hide"; only Failed reports differently.
            case ShowResult.Finished: InterstitialListener("hide",provider);break;
            case ShowResult.Skipped: InterstitialListener("hide",provider);break;
            case ShowResult.Failed: InterstitialListener("failed",provider);break;
        }
    }


    /// <summary>
    /// These fill out the provider interface and do nothing; readiness comes only from
    /// Advertisement.IsReady.
    /// </summary>
    public void Update(){}
    public void TestSuite(){}
    public void FetchIncentivised(){}
    public void FetchInterstitial(){}

}
