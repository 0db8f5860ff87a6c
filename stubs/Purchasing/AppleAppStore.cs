// Stand-in for Unity IAP's UnityEngine.Purchasing.AppleAppStore: the store's name, used as a key in IDs.
namespace UnityEngine.Purchasing
{
	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}
}
