// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): starts the store. The store here
// is a billing service that answers "unpaid": each purchase fails with PaymentDeclined, unless a
// test's own call to EngineHost.SetStorePaidForTest(true) makes purchases go through. Answers come
// at the end of the frame (EngineHost.FrameEnded). Cleared on EngineHost.Resetting.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		// Store answers due at the end of this frame.
		private static List<Action> answers = new List<Action>();

		/// <summary>Whether purchases go through (only a test's own call sets it).</summary>
		internal static bool storePaid;

		static UnityPurchasing()
		{
			EngineHost.FrameEnded += AnswerAll;
			EngineHost.Resetting += () =>
			{
				answers.Clear();
				storePaid = false;
			};
		}

		/// <summary>At the end of the frame: listener.OnInitialized with the builder's products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = new List<Product>();
			foreach (var definition in builder.definitions)
			{
				products.Add(new Product(definition));
			}
			Later(() =>
			{
				if (products.Count == 0)
				{
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				var store = new StandInStore(listener, products);
				listener.OnInitialized(store, store);
			});
		}

		internal static void Later(Action pAnswer)
		{
			answers.Add(pAnswer);
		}

		private static void AnswerAll()
		{
			if (answers.Count == 0)
			{
				return;
			}
			// Answers queued while answering wait for the next frame end.
			var due = answers;
			answers = new List<Action>();
			foreach (var answer in due)
			{
				answer();
			}
		}

		// The initialized store.
		private sealed class StandInStore : IStoreController, IExtensionProvider
		{
			private readonly IStoreListener listener;
			private readonly ProductCollection productCollection;
			private bool purchasing;

			public StandInStore(IStoreListener pListener, List<Product> pProducts)
			{
				listener = pListener;
				productCollection = new ProductCollection(pProducts);
			}

			public ProductCollection products
			{
				get { return productCollection; }
			}

			public void InitiatePurchase(string productId)
			{
				var product = productCollection.WithID(productId);
				if (product == null)
				{
					Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
					return;
				}
				InitiatePurchase(product);
			}

			/// <summary>At the end of the frame: OnPurchaseFailed(PaymentDeclined), or ProcessPurchase when paid.</summary>
			public void InitiatePurchase(Product product)
			{
				if (product == null)
				{
					Debug.LogWarning("Trying to purchase null Product");
					return;
				}
				if (purchasing)
				{
					Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
					return;
				}
				if (!product.availableToPurchase)
				{
					Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
					return;
				}
				purchasing = true;
				Later(() =>
				{
					purchasing = false;
					if (storePaid)
					{
						listener.ProcessPurchase(new PurchaseEventArgs(product));
					}
					else
					{
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					}
				});
			}
		}
	}
}
