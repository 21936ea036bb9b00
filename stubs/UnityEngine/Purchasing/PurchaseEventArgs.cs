// Stand-in for UnityEngine.Purchasing.PurchaseEventArgs (Unity IAP): the product a purchase bought.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product pProduct)
		{
			purchasedProduct = pProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
