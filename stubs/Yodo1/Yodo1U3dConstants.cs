// Stand-in for the Yodo1 SDK's Yodo1Unity.Yodo1U3dConstants: the ad events reported to the ad delegates.
namespace Yodo1Unity
{
	public class Yodo1U3dConstants
	{
		public enum AdEvent
		{
			AdEventLoadFail,
			AdEventClose,
			AdEventFinish,
			AdEventClick,
			AdEventLoaded,
			AdEventShowSuccess,
			AdEventShowFail
		}
	}
}
