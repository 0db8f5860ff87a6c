// Stand-in for Unity IAP's UnityEngine.Purchasing.IAppleExtensions: restoring purchases on Apple stores.
using System;

namespace UnityEngine.Purchasing
{
	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}
}
