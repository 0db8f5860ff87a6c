// Stand-in for Unity IAP's UnityEngine.Purchasing.PurchaseEventArgs: the store never completes a purchase; a test builds one to call the game's ProcessPurchase.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
