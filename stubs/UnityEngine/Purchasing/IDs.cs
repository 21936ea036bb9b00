// Stand-in for UnityEngine.Purchasing.IDs (Unity IAP): a product's id in each store, filled as { {"id", Store.Name}, ... }.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		// Store name → the product's id in that store.
		private readonly Dictionary<string, string> idsByStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores)
			{
				idsByStore[store] = id;
			}
		}

		internal string ForStore(string store)
		{
			string id;
			return idsByStore.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return idsByStore.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
