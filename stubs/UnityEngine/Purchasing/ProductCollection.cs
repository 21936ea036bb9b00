// Stand-in for UnityEngine.Purchasing.ProductCollection (Unity IAP): the products of the initialized store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		private readonly List<Product> productList;

		internal ProductCollection(List<Product> pProducts)
		{
			productList = pProducts;
		}

		/// <summary>The product with the game's id, or null.</summary>
		public Product WithID(string id)
		{
			foreach (var product in productList)
			{
				if (product.definition.id == id)
				{
					return product;
				}
			}
			return null;
		}
	}
}
