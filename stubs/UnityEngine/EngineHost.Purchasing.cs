// Stand-in engine host, purchases part (not part of Unity's API): lets a test make the stand-in
// store (UnityEngine.Purchasing) accept payments.
namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>
		/// Test-only: with true, purchases go through (the listener's ProcessPurchase is called)
		/// instead of failing with PaymentDeclined. Only a test's own call may use it; the host
		/// program must never call it. Back to unpaid on Reset.
		/// </summary>
		public static void SetStorePaidForTest(bool paid)
		{
			Purchasing.UnityPurchasing.storePaid = paid;
		}
	}
}
