// Stand-in for Unity IAP's UnityEngine.Purchasing.GooglePlay: the store's name, used as a key in IDs.
namespace UnityEngine.Purchasing
{
	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}
}
