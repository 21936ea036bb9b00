// Stand-in for UnityEngine.Purchasing.IPurchasingModule (Unity IAP): a store module a ConfigurationBuilder is made from.
namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}
}
