// Stand-in for UnityEngine.Purchasing.IStoreController (Unity IAP): the initialized store: its products and purchases.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(string productId);
	}
}
