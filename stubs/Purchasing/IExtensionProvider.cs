// Stand-in for Unity IAP's UnityEngine.Purchasing.IExtensionProvider: gives the store-specific extensions.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
}
