// Stand-in for Unity IAP's UnityEngine.Purchasing.StandardPurchasingModule: the one module handed to ConfigurationBuilder.Instance.
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}
}
