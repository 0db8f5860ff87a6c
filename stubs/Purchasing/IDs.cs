// Stand-in for Unity IAP's UnityEngine.Purchasing.IDs: a product's id in each store, filled by a collection initialiser { { id, store } }.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				idByStore[store] = id;
			}
		}

		internal string ForStore(string store)
		{
			string id;
			return idByStore.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return idByStore.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
