// Stand-in for UnityEngine.Purchasing.InitializationFailureReason (Unity IAP): why the store could not start.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}
}
