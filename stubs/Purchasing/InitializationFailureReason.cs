// Stand-in for Unity IAP's UnityEngine.Purchasing.InitializationFailureReason.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}
}
