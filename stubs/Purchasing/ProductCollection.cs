// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCollection: the initialised store's products.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }

		public Product WithID(string id)
		{
			return System.Array.Find(all, p => p.definition.id == id);
		}
	}
}
