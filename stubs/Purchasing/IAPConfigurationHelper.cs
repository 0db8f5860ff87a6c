// Stand-in for Unity IAP's IAPConfigurationHelper: adds a catalogue's products to a ConfigurationBuilder.
using UnityEngine.Purchasing;

public static class IAPConfigurationHelper
{
	public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
	{
		foreach (ProductDefinition product in catalog.allProducts)
		{
			builder.AddProduct(product.id, product.type);
		}
	}
}
