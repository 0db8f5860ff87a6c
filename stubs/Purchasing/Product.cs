// Stand-in for Unity IAP's UnityEngine.Purchasing.Product: a store product; this unpaid store gives none a receipt, a test may give its own product one.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.receipt = receipt;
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
