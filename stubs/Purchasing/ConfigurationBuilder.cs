// Stand-in for Unity IAP's UnityEngine.Purchasing.ConfigurationBuilder: collects the product definitions that UnityPurchasing.Initialize hands to the store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		public readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			return AddProduct(id, type, null);
		}

		// A second definition with the same id is ignored, as in Unity IAP.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			if (products.Exists(p => p.id == id))
			{
				return this;
			}
			bool apple = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
			string storeId = storeIDs == null ? null : storeIDs.ForStore(apple ? AppleAppStore.Name : GooglePlay.Name);
			products.Add(new ProductDefinition(id, storeId ?? id, type));
			return this;
		}
	}
}
