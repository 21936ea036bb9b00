namespace CraftingDead
{
  using SolvoTix;
  using System;
  using UnityEngine;
  using UnityEngine.SceneManagement;
  using UnityEngine.Serialization;

  /// <summary>
  /// Instance hry, ktery se nemeni ani s ukoncenim/spustenim sceny
  /// </summary>
  [CSingleton("Singletons/#CCraftingDead")]
  public class CCraftingDead : CSingleton<CCraftingDead>
  {
    /// <summary>
    /// Nazev sceny s hlavnim menu
    /// </summary>
    public static string mainMenuSceneName = "MainMenu";

    /// <summary>
    /// Nazev herni sceny
    /// </summary>
    public static string mainGameSceneName = "MainGame";


    /// <summary>
    /// Databaze ulozenych misi a herniho progresu
    /// </summary>
    public CStorage storage { get; private set; }

    /// <summary>
    /// Instance pro praci s Facebookem
    /// </summary>
    public CFacebook facebook { get; private set; }

    /// <summary>
    /// Asynchronni zpracovavani stavu chunku ve svete
    /// </summary>
    public CThreadController threadManager { get; private set; }

    /// <summary>
    /// Informace o tom v jakem modu se aktualne hraje
    /// </summary>
    public EGameMode gameMode { get; private set; }

    /// <summary>
    /// Aktualne vybrany texturepack
    /// </summary>
    public CTexturePackManager.ETexturePack selectedTexturePack { get; set; }

    /// <summary>
    /// Jmeno aktualniho levelu
    /// </summary>
    public string worldName { get; private set; }

    /// <summary>
    /// Zda se ma aktualni level hned po nacteni nahrat pro pokracovani
    /// </summary>
    public bool loadAtStartup { get; private set; }

    /// <summary>
    /// Uz mel hrac hru rozehranou in game help tzn. ze mu neukazovat help s vomacka
    /// </summary>
    public bool firstStartHelpShown { get; private set; }

    /// <summary>
    /// The rate popup was opened in this run (it opens at most once a run).
    /// </summary>
    public bool rateUsShown { get; set; }

    /// <summary>
    /// Nastaveni hry
    /// </summary>
    public CGameSettings settings { get; private set; }

    /// <summary>
    /// Reklamy 
    /// </summary>
    public CAdController adController { get; private set; }

    /// <summary>
    /// Sprava zvuku
    /// </summary>
    public CSoundManager soundManager { get; private set; }

    /// <summary>
    /// Google Analytics
    /// </summary>
    public CGoogleAnalytics ga { get { return CGoogleAnalytics.Instance; } }

    /// <summary>
    /// Google Play In-app Billing
    /// </summary>
    public CGooglePlayInAppBilling inAppBilling { get; private set; }

    /// <summary>
    /// Aktualni aktivni scena
    /// </summary>
    public EGameScene actualScene { get; private set; }

    /// <summary>
    /// Informace o tom v jakem modu se aktualne hraje
    /// </summary>
    public enum EGameMode
    {
      SurvivalMode,
      CreativeMode,
      EditorPoi,
      EditorMap,
      None,
      // Old names of SurvivalMode that callers still use.
      Classic = SurvivalMode, ArcadeMode = SurvivalMode, FirstPersonView = SurvivalMode, Default = SurvivalMode
    }

    public enum EGameScene
    {
      None,
      MainMenu,
      InGame,
    }


    /// <summary>
    /// Settings must exist before the sound manager reads MasterVolume, and before
    /// RefreshOnlineSettings reloads them.
    /// </summary>
    protected override void Init()
    {
      // The language is set before the default world name is translated below.
      CTranslation.Instance.SetLanguage("en");

      actualScene = GetActualScene();

      //aktualni stav hry
      gameMode = CScriptableSingleton<CConfigDebug>.Instance.gameMode;

      // None from the debug config means a normal survival game.
      if (gameMode == EGameMode.None)
        gameMode = EGameMode.SurvivalMode;

      //nastaveni nasledujici levelu - to je zadavano v mainmenu pri vyberu noveho levelu...
      this.selectedTexturePack = CScriptableSingleton<CConfigDebug>.Instance.texturePack;
      if (this.selectedTexturePack == CTexturePackManager.ETexturePack.None)
        this.selectedTexturePack = CTexturePackManager.ETexturePack.Normal;

      //nastaveni
      settings = new CGameSettings();

      //nastaveni google in-app billingu
      inAppBilling = this.gameObject.GetComponent<CGooglePlayInAppBilling>();

      //nastaveni reklam
      adController = this.gameObject.GetComponent<CAdController>();

      //nastaveni multiprocesu
      threadManager = gameObject.GetComponent<CThreadController>();
      // The thread controller component must be on this object; the worker thread starts here.
      threadManager.StartAsyncThread();

      //soundy
      soundManager = gameObject.GetComponent<CSoundManager>();

      //ingame help
      firstStartHelpShown = false;

      //jmeno levelu
      worldName = CScriptableSingleton<CConfigDebug>.Instance.randomWorldName ? "World_" + UnityEngine.Random.Range(0, Int32.MaxValue) : CTranslation.Instance.GetText("CreateNewGameMenu.DefaultWorld");

      facebook = new CFacebook().Init();
      // The start of the game is the first hit analytics get.
      ga.FirstStartGameHit();

      storage = new CStorage();

      soundManager.Init(this);
      soundManager.Debug = CScriptableSingleton<CConfigDebug>.Instance.soundLogging;
      soundManager.MasterVolume = settings.MasterVolume;

      CPromoManager.Instance.SetResponseParser(new CLinqPromoResponseParser());
      // Promo parser and hit period are set before the first refresh below.
      CPromoManager.Instance.SetHitPeriodHours(6);

      RefreshOnlineSettings();
    }

    /// <summary>
    /// Online settings are reloaded only after promo info arrives; the callback is optional.
    /// </summary>
    public void RefreshOnlineSettings(Action onFinishedAction = null)
    {
      CPromoManager.Instance.RefreshInfo(() =>
      {
        settings.ReloadOnlineSettings();

        if (onFinishedAction != null)
          onFinishedAction();
      });
    }

    public void LogRateUsDialogClose(String pMenu)
    {
      // Analytics are skipped in the Windows editor unless the debug config allows them.
      if (Application.platform != RuntimePlatform.WindowsEditor ||
          CScriptableSingleton<CConfigDebug>.Instance.allowAnalyticsInEditor)
        ga.SendLogEvent(new EventHitBuilder().SetEventCategory("RateUsDialog").SetEventAction("Close").SetEventLabel(pMenu));
    }

    public void LogRateUsDialogGoStore(String pMenu)
    {
      if (Application.platform != RuntimePlatform.WindowsEditor ||
          CScriptableSingleton<CConfigDebug>.Instance.allowAnalyticsInEditor)
        ga.SendLogEvent(new EventHitBuilder().SetEventCategory("RateUsDialog").SetEventAction("GoStore").SetEventLabel(pMenu));
    }

    private void OnApplicationFocus(bool focusStatus)
    {
      // Prefs are flushed when focus is lost, since a mobile app may be killed in the background.
      if (focusStatus == false)
      {
        //force ulozeni aktualnig ho stavu hry
        CPlayerPrefsX.Save();
      }
    }

    /// <summary>
    /// Metoda volaná pokud je hra načtena a dojde k metodě Awake() 
    /// </summary>
    /// <param name="pGameMode"></param>
    public void OnGameLoaded(EGameMode pGameMode)
    {
      this.gameMode = pGameMode;
    }

    /// <summary>
    /// Vraci aktualni scenu ve ktere se aktualne nachazi hra
    /// </summary>
    /// <returns></returns>
    private EGameScene GetActualScene()
    {
      // Any scene other than the main menu counts as in-game.
      return SceneManager.GetActiveScene().name == mainMenuSceneName ? EGameScene.MainMenu : EGameScene.InGame;
    }


    #region SCENE OPERATIONS
    /// <summary>
    /// Nacteni defaule scene ve ktere se kontroluji a vykreslyjuji herni menu
    /// </summary>
    public void LoadMainMenuScene()
    {
      // actualScene changes before the load so code running during the load sees the new value.
      actualScene = EGameScene.MainMenu;
      SceneManager.LoadScene(mainMenuSceneName);
    }

    /// <summary>
    /// Nacteni herni sceny
    /// </summary>
    public void LoadGameScene()
    {
      actualScene = EGameScene.InGame;
      SceneManager.LoadScene(mainGameSceneName);
    }
    #endregion

    #region GAME OPERATIONS
    /// <summary>
    /// Nastaveni noveho herniho stavu - v mainmenu se startuje
    /// </summary>
    /// <param name="pGameMode"></param>
    public void SetNewGame(EGameMode pGameMode, string pWorldName, CTexturePackManager.ETexturePack pTexturePack = CTexturePackManager.ETexturePack.Normal)
    {
      this.gameMode = pGameMode;
      this.selectedTexturePack = pTexturePack;

      this.worldName = pWorldName;
      // A new world is generated, not loaded, and help is shown again.
      this.loadAtStartup = false;
      this.firstStartHelpShown = false;
    }

    /// <summary>
    /// Nahrani hry ulozene na disku
    /// </summary>
    /// <param name="pWorldName"></param>
    public void LoadGame(string pWorldName)
    {
      this.worldName = pWorldName;
      this.loadAtStartup = true;
      // A loaded world is played on, so the first-start help is skipped.
      this.firstStartHelpShown = true;
    }

    public void SetFirstStartHelpShown()
    {
      this.firstStartHelpShown = true;
    }
    #endregion

  }
}
