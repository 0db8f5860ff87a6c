// Stand-in for Unity IAP's UnityEngine.Purchasing.Product: a store product; this unpaid store never gives one a receipt.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		public string receipt { get; private set; }

		public bool availableToPurchase
		{
			get { return true; }
		}

		public bool hasReceipt
		{
			get { return receipt != null; }
		}
	}
}
