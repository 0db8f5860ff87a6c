// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductType.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
