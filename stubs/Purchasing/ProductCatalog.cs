// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCatalog: the IAP catalogue asset; the default one is empty (the game adds its products to the builder).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCatalog
	{
		public readonly List<ProductDefinition> allProducts = new List<ProductDefinition>();

		public static ProductCatalog LoadDefaultCatalog()
		{
			return new ProductCatalog();
		}
	}
}
