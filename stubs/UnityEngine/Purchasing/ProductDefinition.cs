// Stand-in for UnityEngine.Purchasing.ProductDefinition (Unity IAP): a product's ids.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		internal ProductDefinition(string pId, string pStoreSpecificId)
		{
			id = pId;
			storeSpecificId = pStoreSpecificId;
		}

		/// <summary>The game's id for the product.</summary>
		public string id { get; private set; }

		/// <summary>The product's id in this store (Google Play).</summary>
		public string storeSpecificId { get; private set; }
	}
}
