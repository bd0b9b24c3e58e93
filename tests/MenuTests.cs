/*
 * Drives the main menu, level select and city interface with Play clicks, drags, key presses and
 * timed waits. It then checks panels found by name, Time.timeScale, PlayerPrefs values and
 * counters kept by EngineHost and AdmobManager. Each test starts its own run with Play.Start, many
 * of them through StartCity, which clicks the first game-scene button and waits one second. The
 * helpers read UI state by GameObject name, so a renamed or inactive object makes them return
 * false or throw rather than fail an assertion. Each test also checks that EngineHost.Errors is
 * empty.
 */
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1-8: menus and screens, store, settings, pause, first run, ads; CameraScroll and ActiveWithAdvert.</summary>
public class MenuTests
{
    /// <summary>
    /// Expected default alpha of the gameplay vignette panel, 100/255 ≈ 0.392. The settings tests
    /// compare against it, and against it plus 0.3 after a 30-unit slider drag, to three decimal
    /// places.
    /// </summary>
    const float DefaultVignette = 100 / 255f;

    /// <summary>
    /// Hands prefsFile on to Play.Start and enters the city; the one-second wait comes before any
    /// assertion on the city's UI. FirstCityVisitWipesTheSavesAndALaterVisitKeepsThem reuses one
    /// temp file across two starts to see what carries over.
    /// </summary>
    static void StartCity(string prefsFile = null)
    {
        Play.Start(prefsFile);
        Play.Click("Btn_GameScene1");
        Play.Wait(1);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so an inactive panel counts as not shown.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name) != null; }

    /// <summary>
    /// Throws NullReferenceException when the object is absent or inactive, or when it has no Text
    /// component.
    /// </summary>
    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    /// <summary>
    /// Caption under store button Btn_Gun (gun), reached as the first child of its third child. The
    /// store tests expect "$ 4800" for gun 4 before purchase and "EQUIPPED" after a purchase.
    /// </summary>
    static string GunLabel(int gun) { return GameObject.Find("Btn_Gun (" + gun + ")").transform.GetChild(2).GetChild(0).GetComponent<Text>().text; }

    /// <summary>
    /// Alpha of the Pnl_GamePlay image, which the settings tests treat as the vignette strength.
    /// </summary>
    static float Vignette() { return GameObject.Find("Pnl_GamePlay").GetComponent<Image>().color.a; }

    /// <summary>
    /// A horizontal drag by dx followed at once by a release. The tests expect dx 30 on
    /// Sldr_Vignette to add 0.3 to the vignette alpha, and dx 45 on Sldr_ScrollSpeed to set
    /// moveSpeed to 5.
    /// </summary>
    static void DragSlider(string name, float dx)
    {
        Play.Drag(name, dx, 0);
        Play.Release(name);
    }

    #region Jobs
    /// <summary>
    /// Runs the main menu's routes in order. The two link buttons open two URLs in all, and Rate Us
    /// also stores RateUsPopup as 1. Level select shows a hint while loading, Back returns to the
    /// menu, the first game scene costs one interstitial, and Pause then Main Menu goes home.
    /// </summary>
    [Fact]
    public void MainMenuOpensLevelSelectUrlsAndTheCity()
    {
        Play.Start(null);
        Assert.True(Shown("Pnl_MainMenu"));
        Play.Click("Btn_MoreGames");
        Play.Click("Btn_RateUs");
        Assert.Equal(2, EngineHost.OpenedUrls.Count);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsPopup"));

        Play.Click("Btn_SelectLevel");
        Assert.StartsWith("Hint:", Text("Txt_LoadingHint"));
        Play.Wait(1);
        Assert.Equal("S0_SelectLevel", Application.loadedLevelName);
        Play.Click("Btn_Back");
        Play.Wait(1);
        Assert.Equal("S0_MainMenu", Application.loadedLevelName);

        // Reads the counter before the click, so only the increase of one is checked, whatever
        // count earlier activity left.
        int ads = AdmobManager.InterstitialsShown;
        Play.Click("Btn_GameScene1");
        Assert.Equal(ads + 1, AdmobManager.InterstitialsShown);
        Play.Wait(1);
        Assert.Equal("S1_GamePlay City", Application.loadedLevelName);
        Play.Click("Btn_Pause");
        Play.Click("Btn_MainMenu");
        Play.Wait(1);
        Assert.Equal("S0_MainMenu", Application.loadedLevelName);
        Assert.True(Shown("Pnl_MainMenu"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Escape toggles the quit dialog. The first press opens it and stops time, and a second press,
    /// like Btn_QuitNo, closes it and restores timeScale 1. Only Btn_QuitYes sets QuitRequested.
    /// </summary>
    [Fact]
    public void EscapeOpensTheQuitDialogThatResumesOrQuits()
    {
        StartCity();
        Play.Key(KeyCode.Escape);
        Assert.True(Shown("Pnl_Quit"));
        Assert.Equal(0, Time.timeScale);
        Play.Click("Btn_QuitNo");
        Assert.False(Shown("Pnl_Quit"));
        Assert.Equal(1, Time.timeScale);
        Play.Key(KeyCode.Escape);
        Play.Key(KeyCode.Escape);
        Assert.False(Shown("Pnl_Quit"));
        Assert.Equal(1, Time.timeScale);
        Play.Key(KeyCode.Escape);
        Assert.False(EngineHost.QuitRequested);
        Play.Click("Btn_QuitYes");
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// UnlockedLevelId 2 unlocks buttons up to Btn_Level (3), whose number runs one above the id.
    /// Btn_Level (3) is interactable with its second child hidden, while Btn_Level (4) stays locked
    /// with that child shown. Choosing (3) stores CurrentLevelId 2.
    /// </summary>
    [Fact]
    public void LevelSelectUnlocksUpToUnlockedLevelIdAndSavesTheChosenLevel()
    {
        Play.Start(null);
        PlayerPrefs.SetInt("FirstGameRun", 1);
        PlayerPrefs.SetInt("UnlockedLevelId", 2);
        Play.Click("Btn_SelectLevel");
        Play.Wait(1);
        Assert.True(GameObject.Find("Btn_Level (3)").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("Btn_Level (3)").transform.GetChild(1).gameObject.activeSelf);
        Assert.False(GameObject.Find("Btn_Level (4)").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("Btn_Level (4)").transform.GetChild(1).gameObject.activeSelf);

        Play.Click("Btn_Level (3)");
        Play.Wait(1);
        Assert.Equal("S1_GamePlay City", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevelId"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The bank starts at $ 20, so buying the $ 4800 gun 4 only shows the message, and opening gun
    /// 1 replaces gun 4's buy panel. With 70 in the bank, gun 1 at 50 leaves 70 - 50 = 20 and is
    /// labelled EQUIPPED. Closing the store restores time.
    /// </summary>
    [Fact]
    public void WeaponStoreShowsPricesOpensOneBuyPanelAndBuys()
    {
        StartCity();
        Play.Click("Btn_WeaponStore");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("$ 20", Text("Txt_MoneyInBank"));
        Assert.Equal("$ 4800", GunLabel(4));

        Play.Click("Btn_Gun (4)");
        Assert.True(Shown("Pnl_BuyM15"));
        Play.Click("Btn_BuyGun");
        Assert.Equal("You don't have enough money", Text("Txt_GunMessage"));
        Play.Click("Btn_BackGun");
        Assert.False(Shown("Pnl_BuyGun"));
        Play.Click("Btn_Gun (1)");
        Assert.True(Shown("Pnl_BuyBat"));
        Assert.False(Shown("Pnl_BuyM15"));

        // Set while the store is open, so the test relies on the purchase reading MoneyInBank when
        // Btn_BuyGun is clicked.
        PlayerPrefs.SetInt("MoneyInBank", 70);
        Play.Click("Btn_BuyGun");
        Assert.False(Shown("Pnl_BuyGun"));
        Assert.Equal("$ 20", Text("Txt_MoneyInBank"));
        Assert.Equal("EQUIPPED", GunLabel(1));
        Play.Click("Btn_HidePnlWeapon");
        Assert.False(Shown("Pnl_WeaponStore"));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Opening settings stops time, and the vignette slider previews on the panel at once. Apply
    /// saves the alpha, keeps KeyRain 1 and resumes time. Reset restores the default alpha and
    /// turns rain back on. Close then drops the unapplied changes, putting back the applied alpha
    /// and the saved rain state.
    /// </summary>
    [Fact]
    public void SettingsPreviewApplyResetAndCloseTheVignette()
    {
        StartCity();
        Play.Click("Btn_Settings");
        Assert.True(Shown("Pnl_Settings"));
        Assert.Equal(0, Time.timeScale);
        DragSlider("Sldr_Vignette", 30);
        Assert.Equal(DefaultVignette + 0.3f, Vignette(), 3);
        Play.Click("Btn_ApplySettings");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(DefaultVignette + 0.3f, PlayerPrefs.GetFloat("KeyVignetteVal"), 3);
        Assert.Equal(1, PlayerPrefs.GetInt("KeyRain"));

        Play.Click("Btn_Settings");
        // Kept as a reference because, once the panel closes, GameObject.Find may miss the toggle
        // while the component still reports isOn.
        Toggle rain = GameObject.Find("Tgl_Rain").GetComponent<Toggle>();
        Play.Click("Tgl_Rain");
        Play.Click("Btn_ResetSettings");
        Assert.Equal(DefaultVignette, Vignette(), 3);
        Assert.True(rain.isOn);
        Play.Click("Tgl_Rain");
        Play.Click("Btn_CloseSettings");
        Assert.False(Shown("Pnl_Settings"));
        Assert.Equal(DefaultVignette + 0.3f, Vignette(), 3);
        Assert.True(rain.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("KeyRain"));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Pause stops time, the music on the GameAudio-tagged source, the player's AudioSource and the
    /// minimap canvas, and hides the character controls. Resume brings each back. The components
    /// are fetched before pausing because Find misses objects that become inactive.
    /// </summary>
    [Fact]
    public void PauseStopsTimeSoundsAndControlsAndResumeBringsThemBack()
    {
        StartCity();
        AudioSource music = GameObject.FindGameObjectWithTag("GameAudio").GetComponent<AudioSource>();
        AudioSource playerSound = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();
        Canvas minimap = GameObject.Find("MiniMapCanvas2D").GetComponent<Canvas>();
        Play.Click("Btn_Pause");
        Assert.True(Shown("Pnl_Pause"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.False(playerSound.enabled);
        Assert.False(minimap.enabled);
        Assert.False(Shown("Pnl_CharacterControl"));

        Play.Click("Btn_Resume");
        Assert.False(Shown("Pnl_Pause"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.True(playerSound.enabled);
        Assert.True(minimap.enabled);
        Assert.True(Shown("Pnl_CharacterControl"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// The first city visit writes the defaults: bank 20, the default vignette and rain on. Hints
    /// Txt_Hint1 to Txt_Hint6 then follow, each replacing the one before after
    /// TutorialHintDelayTime. That is five waits for hints 2 to 6, and one more wait hides the
    /// whole tutorial panel.
    /// </summary>
    [Fact]
    public void FirstCityVisitSetsDefaultsAndShowsTheTutorialHintsInTurn()
    {
        StartCity();
        Assert.Equal(20, PlayerPrefs.GetInt("MoneyInBank"));
        Assert.Equal(DefaultVignette, PlayerPrefs.GetFloat("KeyVignetteVal"), 3);
        Assert.Equal(1, PlayerPrefs.GetInt("KeyRain"));
        Assert.True(Shown("Txt_Hint1"));
        for (int hint = 2; hint <= 6; hint++)
        {
            Play.Wait(UiManager.Instance.TutorialHintDelayTime);
            Assert.True(Shown("Txt_Hint" + hint));
            Assert.False(Shown("Txt_Hint" + (hint - 1)));
        }
        Play.Wait(UiManager.Instance.TutorialHintDelayTime);
        Assert.False(Shown("Pnl_Tutorial"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// One interstitial on entering the city, then a second after SceneManager.AdStartTimer. The
    /// loading panel is up 0.2 s past the timer, the ad follows within 2.5 s, and the panel is gone
    /// a second later. Walking for five seconds and then clicking Btn_HidePnlMsn moves
    /// IAS_Manager.BannerIndex forward.
    /// </summary>
    [Fact]
    public void AdsShowOnPlayAndOnTheCityTimerAndBannersResetAfterTheBriefing()
    {
        Play.Start(null);
        int ads = AdmobManager.InterstitialsShown;
        Play.Click("Btn_GameScene1");
        Assert.Equal(ads + 1, AdmobManager.InterstitialsShown);
        Play.Wait(1);

        // global:: selects the SceneManager type in the global namespace rather than any type of
        // that name under the imported namespaces.
        Play.Wait(global::SceneManager.Instance.AdStartTimer + 0.2f);
        Assert.True(Shown("Pnl_TimerAdvertLoading"));
        Play.Wait(2.5f);
        Assert.Equal(ads + 2, AdmobManager.InterstitialsShown);
        Play.Wait(1);
        Assert.False(Shown("Pnl_TimerAdvertLoading"));

        int banner = IAS_Manager.Instance.BannerIndex;
        Play.Drag("Joystick", 50, 50);
        Play.Wait(5);
        Play.Release("Joystick");
        Play.Click("Btn_HidePnlMsn");
        Assert.True(IAS_Manager.Instance.BannerIndex > banner);
        Assert.Empty(EngineHost.Errors);
    }
    #endregion

    #region Rules
    /// <summary>
    /// A quit dialog opened over a panel that already stopped time must not resume play when it
    /// closes. Closing is by Btn_QuitNo, or by a second Escape for the weapon store. The panel
    /// stays up and timeScale stays 0.
    /// </summary>
    [Theory]
    [InlineData("Btn_Pause", "Pnl_Pause", false)]
    [InlineData("Btn_WeaponStore", "Pnl_WeaponStore", true)]
    [InlineData("Btn_Settings", "Pnl_Settings", false)]
    public void ClosingTheQuitDialogOverAPausingPanelKeepsTheGamePaused(string button, string panel, bool closeWithEscape)
    {
        StartCity();
        Play.Click(button);
        Play.Key(KeyCode.Escape);
        Assert.True(Shown("Pnl_Quit"));
        if (closeWithEscape) Play.Key(KeyCode.Escape);
        else Play.Click("Btn_QuitNo");
        Assert.False(Shown("Pnl_Quit"));
        Assert.True(Shown(panel));
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Rows give each gun's store price. A bank one short shows the message panel and changes
    /// neither the bank nor StateGunN, while a bank of exactly the price buys the gun, leaving 0.
    /// For gun 2, 799 fails and 800 buys it, setting StateGun2 to 1 and labelling the button
    /// EQUIPPED.
    /// </summary>
    [Theory]
    [InlineData(1, 50)]
    [InlineData(2, 800)]
    [InlineData(3, 2200)]
    [InlineData(4, 4800)]
    public void BuyingAGunNeedsTheBankToCoverItsPrice(int gun, int price)
    {
        StartCity();
        PlayerPrefs.SetInt("MoneyInBank", price - 1);
        Play.Click("Btn_WeaponStore");
        Play.Click("Btn_Gun (" + gun + ")");
        Play.Click("Btn_BuyGun");
        Assert.True(Shown("Pnl_GunMessage"));
        Assert.Equal(price - 1, PlayerPrefs.GetInt("MoneyInBank"));
        Assert.Equal(0, PlayerPrefs.GetInt("StateGun" + gun));

        // Closes the message so that the gun button can be clicked again.
        Play.Click("Btn_BackGun");
        PlayerPrefs.SetInt("MoneyInBank", price);
        Play.Click("Btn_Gun (" + gun + ")");
        Play.Click("Btn_BuyGun");
        Assert.Equal(0, PlayerPrefs.GetInt("MoneyInBank"));
        Assert.Equal(1, PlayerPrefs.GetInt("StateGun" + gun));
        Assert.Equal("EQUIPPED", GunLabel(gun));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A temp prefs file carries saves from one run into the next. The first city visit clears what
    /// the menu stored (RateUsPopup back to 0) and shows the tutorial. Settings and a bank of 500
    /// set after it are still there on the second StartCity with the same file, which also skips
    /// the tutorial.
    /// </summary>
    [Fact]
    public void FirstCityVisitWipesTheSavesAndALaterVisitKeepsThem()
    {
        // GetTempFileName creates an empty file, and the finally block deletes it even when an
        // assertion throws.
        string prefs = Path.GetTempFileName();
        try
        {
            Play.Start(prefs);
            Play.Click("Btn_RateUs");
            Play.Click("Btn_GameScene1");
            Play.Wait(1);
            Assert.Equal(0, PlayerPrefs.GetInt("RateUsPopup"));
            Assert.True(Shown("Pnl_Tutorial"));
            Play.Click("Btn_Settings");
            DragSlider("Sldr_Vignette", 30);
            Play.Click("Tgl_Rain");
            Play.Click("Btn_ApplySettings");
            // Rain starts on, so one toggle click turns it off and Apply stores 0.
            Assert.Equal(0, PlayerPrefs.GetInt("KeyRain"));
            PlayerPrefs.SetInt("MoneyInBank", 500);

            StartCity(prefs);
            Assert.False(Shown("Pnl_Tutorial"));
            Assert.Equal("$ 500", Text("Txt_GamePlayMoney"));
            Assert.Equal(DefaultVignette + 0.3f, Vignette(), 3);
            Play.Click("Btn_Settings");
            Assert.False(GameObject.Find("Tgl_Rain").GetComponent<Toggle>().isOn);
            Assert.Empty(EngineHost.Errors);
        }
        finally { File.Delete(prefs); }
    }
    #endregion

    #region Small parts
    /// <summary>
    /// The background moves +0.5 in x during the first second. A 45-unit drag on Sldr_ScrollSpeed
    /// then sets moveSpeed to 5, and three seconds at 5 would add 15. Staying within 0 to 10
    /// therefore shows that it wrapped.
    /// </summary>
    [Fact]
    public void MenuBackgroundScrollsAtTheSliderSpeedAndWraps()
    {
        Play.Start(null);
        Transform background = GameObject.Find("MenuBackground").transform;
        float x = background.position.x;
        Play.Wait(1);
        // Precision 1 compares to one decimal place.
        Assert.Equal(x + 0.5f, background.position.x, 1);
        DragSlider("Sldr_ScrollSpeed", 45);
        Assert.Equal(5, background.GetComponent<CameraScroll>().moveSpeed, 3);
        Play.Wait(3);
        Assert.InRange(background.position.x, 0, 10);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Txt_AdLabel stays disabled while the banner image is not opaque. Once the test sets the
    /// RawImage to white, whose alpha is 1, the label is enabled within 0.1 s.
    /// </summary>
    [Fact]
    public void AdLabelShowsOnceTheBannerIsOpaque()
    {
        Play.Start(null);
        Text label = GameObject.Find("Txt_AdLabel").GetComponent<Text>();
        Play.Wait(0.1f);
        Assert.False(label.enabled);
        GameObject.Find("RImg_IasBanner").GetComponent<RawImage>().color = Color.white;
        Play.Wait(0.1f);
        Assert.True(label.enabled);
        Assert.Empty(EngineHost.Errors);
    }
    #endregion
}
