// Stand-in for UnityEngine.Purchasing.ProductType (Unity IAP): how a product is bought.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		NonConsumable
	}
}
