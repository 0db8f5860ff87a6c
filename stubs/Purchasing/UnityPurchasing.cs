// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing: initialises at once with the builder's products, priced plainly in USD.
using System.Linq;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Product[] products = builder.products
				.Select(d => new Product(d, new ProductMetadata("$0.99", d.id, string.Empty, "USD", 0.99m)))
				.ToArray();
			StandInStore store = new GameObject("UnityIAP").AddComponent<StandInStore>();
			store.listener = listener;
			store.products = new ProductCollection(products);
			listener.OnInitialized(store, store);
		}
	}
}
