/*
 * A promo screen that fills its text and image from the promo manager's current app info each time
 * it is enabled. It opens the app's link on install.
 */
namespace CraftingDead
{
  using UnityEngine;
  using UnityEngine.UI;

  using SolvoTix;

  public class CPromoMenu : CMonoBehaviour
  {
    [SerializeField]
    [Tooltip("Povinne. Text promo nabidky")]
    private Text promoText;

    [SerializeField]
    [Tooltip("Povinne. Obrazek promo nabidky")]
    private Image promoImage;

    private CPromoManager.AppInfo appInfo;

    private void Awake()
    {
      CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
    }

    void OnEnable()
    {
      appInfo = CPromoManager.Instance.PromoAppInfo;

      if (appInfo != null)
      {
        promoText.text = "Install " + appInfo.Name;
        // The sprite spans the whole texture, with its pivot at the lower-left corner
        // (Vector2.zero).
        promoImage.sprite = Sprite.Create(appInfo.Image, new Rect(0, 0, appInfo.Image.width, appInfo.Image.height), Vector2.zero);
      }
    }

    /// <summary>
    /// Reflects only the most recent read in OnEnable or ButtonInstall, not the manager's current
    /// state.
    /// </summary>
    public bool IsPromoLoaded
    {
      get { return appInfo != null; }
    }

    public void ButtonInstall()
    {
      // Re-reads the app info instead of trusting the copy cached at enable time. When there is
      // none, the button does nothing.
      appInfo = CPromoManager.Instance.PromoAppInfo;

      if (appInfo != null)
      {
        CPromoManager.Instance.SetAppInstalling();

        Application.OpenURL(appInfo.MoreGamesUrl);
      }
    }

    public void ButtonBack()
    {
      CGameController.Instance.menuManager.CloseCurrentMenu();
    }
  }
}
