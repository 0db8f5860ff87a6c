// Stand-in for the store behind Unity IAP's controller and extensions: it answers unpaid (every purchase fails, a restore finds nothing).
using System;

namespace UnityEngine.Purchasing
{
	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;

		public StandInStore(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			Debug.Log("Purchasing: " + product.definition.id + " failed (" + PurchaseFailureReason.PurchasingUnavailable + ")");
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		// The restore completes and finds no purchase, so ProcessPurchase is not called.
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(true);
		}
	}
}
