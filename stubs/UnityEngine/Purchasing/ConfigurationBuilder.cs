// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder (Unity IAP): the products the game sells, given to UnityPurchasing.Initialize.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>Adds (or replaces) product id; this store uses its Google Play id from storeIDs if given.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs == null ? null : storeIDs.ForStore(GooglePlay.Name);
			definitions.RemoveAll(d => d.id == id);
			definitions.Add(new ProductDefinition(id, storeId ?? id));
			return this;
		}
	}
}
