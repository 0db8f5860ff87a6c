// Stand-in for the store behind Unity IAP's controller and extensions: it answers unpaid (every purchase fails, a restore finds
// nothing). Like the store, it answers a purchase later, here at the next frame, from an object of its own as Unity IAP does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	internal class StandInStore : MonoBehaviour, IStoreController, IExtensionProvider, IAppleExtensions
	{
		internal IStoreListener listener;
		readonly List<Product> started = new List<Product>();

		public ProductCollection products { get; internal set; }

		public void InitiatePurchase(Product product)
		{
			started.Add(product);
		}

		void Update()
		{
			foreach (Product product in started.ToArray())
			{
				started.Remove(product);
				Debug.Log("Purchasing: " + product.definition.id + " failed (" + PurchaseFailureReason.PurchasingUnavailable + ")");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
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
