/*
 * Sells one non-consumable product, the no-ads unlock, through Unity IAP on Google Play. Start
 * begins initialization, and the store hands the controller and extensions back through
 * OnInitialized. BuyNoAds only starts a purchase once both are held. A completed no-ads purchase
 * is saved to player prefs and reported to the main menu.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using SolvoTix;

namespace CraftingDead {
	public class CGooglePlayInAppBilling : MonoBehaviour, IStoreListener {

        private const string NoAdsName = "no_ads";

        private IStoreController controller;
		private IExtensionProvider extensions;

        public CGooglePlayInAppBilling() {

        }
        
		void Start() {
			if (controller == null) {
				InitializePurchasing();
			}
		}
		
		public void InitializePurchasing() {
			if (IsInitialized()) {
				return;
			}
            // The product is registered under the id no_ads, mapped to the store-specific id
            // no_ads.google on Google Play.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(NoAdsName, ProductType.NonConsumable, new IDs {
                {"no_ads.google", GooglePlay.Name}
            });
            UnityPurchasing.Initialize(this, builder);
		}
		
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
			this.controller = controller;
			this.extensions = extensions;
		}
		
		public void OnInitializeFailed(InitializationFailureReason error) {
			CDebug.Log("In-app komponenta byla neuspesne inicializovana: " + error);
		}
		
		/// <summary>
		/// Every purchase, known or not, is reported back as Complete, so the store finishes it;
		/// only no_ads changes the game.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

            if (String.Equals(e.purchasedProduct.definition.id, NoAdsName, StringComparison.Ordinal)) {
                CDebug.Log(string.Format("Doslo k uspesnemu nakupu: Produkt: '{0}'", e.purchasedProduct.definition.id));
                CPlayerPrefsX.SetBool("AdsDisabled", true);
                CSingleton<CMainMenuController>.Instance.DisableAdsForPurchase();
			} else {
                CDebug.Log(string.Format("Doslo k nakupu: Nezaregistrovany produkt: '{0}'", e.purchasedProduct.definition.id));
			}
			return PurchaseProcessingResult.Complete;
		}
		
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
			CDebug.Log(string.Format("Nakup nebyl uspesny: Produkt: '{0}', Duvod: {1}", i.definition.storeSpecificId, p));
		}
		
		public void BuyNoAds() {
            BuyProductID(NoAdsName);
		}
		
		private bool IsInitialized() {
			return controller != null && extensions != null;
		}
		
		/// <summary>
		/// Before initialization, or for a product the store does not offer, no purchase starts.
		/// </summary>
		private void BuyProductID(string pProductId) {
			if (IsInitialized()) {
				Product product = controller.products.WithID(pProductId);
				if (product != null && product.availableToPurchase) {
                    CDebug.Log("Provadi se in-app nakup: " + pProductId);
					controller.InitiatePurchase(pProductId);
				} else {
                    CDebug.Log("In-app nakup se nepodaril: " + pProductId);
				}
			}
		}
	}
}
