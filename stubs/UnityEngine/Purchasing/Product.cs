// Stand-in for UnityEngine.Purchasing.Product (Unity IAP): a product of the initialized store.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		internal Product(ProductDefinition pDefinition)
		{
			definition = pDefinition;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }

		/// <summary>Every configured product is on sale here.</summary>
		public bool availableToPurchase { get; private set; }
	}
}
