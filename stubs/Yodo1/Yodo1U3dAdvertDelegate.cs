// Stand-in for the Yodo1 SDK's Yodo1Unity.Yodo1U3dAdvertDelegate: the ad callback types.
namespace Yodo1Unity
{
	public class Yodo1U3dAdvertDelegate
	{
		public delegate void RewardVideoDelegate(Yodo1U3dConstants.AdEvent adEvent);

		public delegate void InterstitialAdDelegate(Yodo1U3dConstants.AdEvent adEvent);
	}
}
