/*
 * Boots the scene on a saved game with 250 coins and Traditional Chinese as its language, then
 * checks the SDK components on Yodo1SDK, the ad provider, the logo, the version label and the
 * saved coins.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootWiresTheSdksAndReadsTheSavedGame()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Coins", 250);
		PlayerPrefs.SetInt("CurrentLanguage", (int)Translations.SupportedLanguage.ChineseTraditional);
		var game = Scene.Build();
		Commands.Run("frames 300");

		Transform sdk = game.rootTransform.Find("Yodo1SDK");
		Assert.NotNull(sdk.GetComponent<Yodo1Control>());
		Assert.NotNull(sdk.GetComponent<Yodo1AdManager>());
		Assert.NotNull(sdk.GetComponent<Yodo1KTPlaySDKManager>());

		// The registered provider answers for the SDK, which is ready once Yodo1Control initialised it.
		Assert.True(SteppyAds.IsIncentivisedAvailable());

		var logo = game.rootTransform.Find("StepManLogo");
		// Traditional Chinese puts the _tw logo mesh on both the logo and its Logo child.
		Assert.Same(GlobalReferences.Instance.Yodo1StepManLogo_tw, logo.GetComponent<MeshFilter>().mesh);
		Assert.Same(GlobalReferences.Instance.Yodo1StepManLogo_tw, logo.Find("Logo").GetComponent<MeshFilter>().mesh);

		Assert.Equal(Application.version, game.buildVersion.text);
		Assert.Contains("coins: 250", Commands.Run("state"));
	}
}
