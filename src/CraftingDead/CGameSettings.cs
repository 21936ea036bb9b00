/*
 * Game settings of two kinds. Player-adjustable values are kept in persistent wrappers created
 * with a name and an initial value, and exposed through plain pass-through properties. Ad and
 * promo timings are read from the online settings, with local fallbacks. The constructor creates
 * the wrappers first and then calls ReloadOnlineSettings, which can run again later to refresh the
 * public ad fields.
 */
namespace CraftingDead
{
  using SolvoTix;

  /// <summary>
  /// Nastaveni hry
  /// </summary>
  public class CGameSettings
  {
    private CPersistentFloat renderDistance;
    public float minimalSecondsBetweenAds;
    public float startAfterTime;
    public float promoShowAfterAdd;
    public bool adsEnabled;
    private CPersistentFloat touchSensitivity;
    private CPersistentFloat masterVolume;
    private CPersistentBool bloodEnabled;
    private CPersistentBool particlesEnabled;
    private CPersistentInt quality;

    public CGameSettings()
    {
      this.renderDistance = new CPersistentFloat("RenderDistance", 30);
      this.touchSensitivity = new CPersistentFloat("Sensitivity", 20);
      this.masterVolume = new CPersistentFloat("MasterVolume", 0.5f);
      this.bloodEnabled = new CPersistentBool("BloodEnabled", true);
      this.particlesEnabled = new CPersistentBool("ParticlesEnabled", true);
      this.quality = new CPersistentInt("QualityGFX", 0);
      ReloadOnlineSettings();
    }

    public float RenderDistance
    {
      get { return this.renderDistance.Value; }
      set { this.renderDistance.Value = value; }
    }

    public float TouchSensitivity
    {
      get { return this.touchSensitivity.Value; }
      set { this.touchSensitivity.Value = value; }
    }

    public float MasterVolume
    {
      get { return this.masterVolume.Value; }
      set { this.masterVolume.Value = value; }
    }

    public bool BloodEnabled
    {
      get { return this.bloodEnabled.Value; }
      set { this.bloodEnabled.Value = value; }
    }

    public bool ParticlesEnabled
    {
      get { return this.particlesEnabled.Value; }
      set { this.particlesEnabled.Value = value; }
    }

    public int Quality
    {
      get { return this.quality.Value; }
      set { this.quality.Value = value; }
    }

    /// <summary>
    /// Each FloatSetting or BoolSetting call that returns false leaves its field on a constant
    /// fallback: 90 seconds between ads, promo after 6, and ad start after 1 second.
    /// </summary>
    public void ReloadOnlineSettings()
    {
      COnlineSettings instance = CSingleton<COnlineSettings>.Instance;

      //Trva minimalni doba ve vterinach mezi zobrazenim reklam
      if (!instance.FloatSetting("minimalSecondsBetweenAds", out minimalSecondsBetweenAds))
        minimalSecondsBetweenAds = 90;

      //Po jake dobe se ma zobrazit promo
      if (!instance.FloatSetting("promoShowAfterAdd", out promoShowAfterAdd))
        promoShowAfterAdd = 6;

      //Doba ve vterinach po kterych bude reklama spustena
      if (!instance.FloatSetting("startAfterTime", out startAfterTime))
        startAfterTime = 1;

      //Zjisti zda si hrac odtranil reklamy
      bool adsDisabled = CPlayerPrefsX.GetBool("AdsDisabled");
      // A stored AdsDisabled flag overrides the online adsEnabled value completely. Without that
      // flag, ads are on whenever the online setting is absent.
      if (adsDisabled)
      {
        adsEnabled = false;
      }
      else
        if (!instance.BoolSetting("adsEnabled", out adsEnabled))
        adsEnabled = true;
    }
  }
}
