// Stand-in for the KTPlay SDK's KTPlay component: as the SDK does once it is up, it reports itself available to the
// availability delegate; it stores each other delegate it is handed, and the host and tests fire them as the service would.
using System;
using UnityEngine;

public class KTPlay : MonoBehaviour
{
	public enum KTInterstialNotificationEvent
	{
		InterstitialNotificationWillAppear,
		InterstitialNotificationDidCancel,
		InterstitialNotificationDidFinish
	}

	public static Action viewDidAppearDelegate;
	public static Action viewDidDisappearDelegate;
	public static Action<KTPlayReward> didDispatchRewardsDelegate;
	public static Action<string> deepLinkDelegate;
	public static Action soundStartDelegate;
	public static Action soundStopDelegate;
	public static Action<string, KTInterstialNotificationEvent> interstitialNotificationDelegate;
	public static bool notificationEnabled;

	public static bool IsEnabled()
	{
		return true;
	}

	public static bool IsShowing()
	{
		return false;
	}

	public static void Show()
	{
		Console.WriteLine("[KTPlay] Show");
	}

	public static void SetNotificationEnabled(bool enabled)
	{
		notificationEnabled = enabled;
	}

	public static void ShowInterstitialNotification(string identifier, Action<string, KTInterstialNotificationEvent> callback)
	{
		interstitialNotificationDelegate = callback;
		Console.WriteLine("[KTPlay] ShowInterstitialNotification " + identifier);
	}

	public static void SetViewDidAppearDelegate(Action callback)
	{
		viewDidAppearDelegate = callback;
	}

	public static void SetViewDidDisappearDelegate(Action callback)
	{
		viewDidDisappearDelegate = callback;
	}

	public static void SetDidDispatchRewardsDelegate(Action<KTPlayReward> callback)
	{
		didDispatchRewardsDelegate = callback;
	}

	public static void SetAvailabilityChangedDelegate(Action<bool> callback)
	{
		callback(IsEnabled());
	}

	public static void SetDeepLinkDelegate(Action<string> callback)
	{
		deepLinkDelegate = callback;
	}

	public static void SetSoundStartDelegate(Action callback)
	{
		soundStartDelegate = callback;
	}

	public static void SetSoundStopDelegate(Action callback)
	{
		soundStopDelegate = callback;
	}

	// What the KTPlay service sends, through the stored delegates.
	public static void DidDispatchRewards(KTPlayReward rewards)
	{
		didDispatchRewardsDelegate?.Invoke(rewards);
	}

	public static void DeepLink(string linkScheme)
	{
		deepLinkDelegate?.Invoke(linkScheme);
	}
}
