// Stand-in for the Yodo1 SDK's Yodo1Unity.Yodo1U3dSDK: the SDK's scene component and its initialisation.
using UnityEngine;

namespace Yodo1Unity
{
	public class Yodo1U3dSDK : MonoBehaviour
	{
		public static bool IsInitialized { get; private set; }

		public static bool LogEnabled { get; private set; }

		public static void InitWithAppKey(string appKey)
		{
			IsInitialized = true;
		}

		public static void SetLogEnabled(bool enabled)
		{
			LogEnabled = enabled;
		}
	}
}
