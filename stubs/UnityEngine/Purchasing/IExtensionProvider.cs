// Stand-in for UnityEngine.Purchasing.IExtensionProvider (Unity IAP): store-specific extensions (none here).
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}
}
