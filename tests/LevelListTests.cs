/*
 * Drives the level list, shop, settings, audio and screen fades through a GamePlayer that sends
 * messages to named scene objects and returns the resulting screen text, then checks that screen
 * text, live component state and the saved account. Most tests start from a logged-in account;
 * AccountTests.Patch then TestKit.Start(keepSave: true) reloads the game on an edited save, so
 * patches must come before the restart that reads them. ToLevelList moves from the Menu to the
 * level list, and WithCoins opens the shop with known gold and sappire.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level list, shop, settings, audio and screen effects, against the server stand-in.
/// </summary>
public class LevelListTests
{
    static string ToLevelList(GamePlayer p)
    {
        // Clicks Play on the Menu; the scene change only shows after the one-second wait, so the
        // wait's screen text is what callers check for "scene: LevelList".
        p.Run("send Play LoadLevel 2");
        return p.Run("wait 1");
    }

    // A new account with that much gold and sapphire, on the level list.
    static GamePlayer WithCoins(int gold, int sappire)
    {
        GamePlayer p = TestKit.LoggedIn();
        // The patch edits the saved account, which the next line's restart loads; the player from
        // before the restart is dropped and the new one is used.
        AccountTests.Patch(p, "{\"gold\":" + gold + ",\"sappire\":" + sappire + "}");
        p = TestKit.Start(keepSave: true);
        ToLevelList(p);
        // Init brings up the shop panel, so every caller starts with the shop open.
        p.Run("send CanvasShop Init");
        return p;
    }

    static bool Interactable(string name)
    {
        // Reads the live Button rather than the screen text, for checks that are not tied to a
        // message send.
        return GamePlayer.Find(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void LevelListShowsProgressAndOpensLevels()
    {
        GamePlayer p = TestKit.LoggedIn();
        // With level 6 reached, level 7 is the first locked entry.
        AccountTests.Patch(p, "{\"level\":6,\"gold\":30,\"sappire\":7}");
        p = TestKit.Start(keepSave: true);
        string screen = ToLevelList(p);
        Assert.StartsWith("scene: LevelList", screen);
        Assert.Contains("goldText: 30", screen);
        Assert.Contains("sappireText: 7", screen);
        Assert.StartsWith("level7 is disabled", p.Run("send level7 SetDataCanvasStartLevel"));
        // The path image sits at the negated local y of the level-6 entry, the furthest unlocked
        // level.
        Assert.Equal(-GamePlayer.Find("level6").transform.localPosition.y, GamePlayer.Find("pathImage").transform.localPosition.y);
        // Level 6 has two targets; the game plays the last one first.
        screen = p.Run("send level6 SetDataCanvasStartLevel");
        Assert.Contains("levelText: 6", screen);
        Assert.Contains("movesText: 12", screen);
        Assert.Contains("resultTargetText: 14", screen);
        // Leaving the start panel goes back to the Menu, which shows after two seconds, so the
        // level list must be reopened before loading level 6.
        p.Run("send CanvasStartLevel LoadMainMenu");
        Assert.StartsWith("scene: Menu", p.Run("wait 2"));
        ToLevelList(p);
        p.Run("send level6 SetDataCanvasStartLevel");
        p.Run("send CanvasStartLevel LoadLevel");
        Assert.Contains("beginResultTargetText: 14", p.Run("wait 0.5"));
        // Loading from the start panel sets currentLevel to the chosen level and opens the Game
        // scene.
        Assert.Equal(("Game", 6), (SceneManager.GetActiveScene().name, GameManager.gm.currentLevel));
        p = TestKit.Start(keepSave: true);
        ToLevelList(p);
        // On a fresh restart, level 1 leads to the SceneHowTo tutorial instead of the Game scene.
        p.Run("send level1 SetDataCanvasStartLevel");
        p.Run("send CanvasStartLevel LoadLevel");
        Assert.StartsWith("scene: SceneHowTo", p.Run("wait 0.5"));
    }

    [Fact]
    public void BackFromALevelTheStartPanelShowsTheNextLevel()
    {
        GamePlayer p = TestKit.LoggedIn();
        AccountTests.Patch(p, "{\"level\":5}");
        p = TestKit.Start(keepSave: true);
        // As the end canvas's buttons leave it after a win.
        GameManager.gm.firstTime = false;
        ToLevelList(p);
        // With firstTime off, the level list opens the start panel by itself once the two seconds
        // have passed, showing the saved level 5.
        Assert.Contains("levelText: 5", p.Run("wait 2"));
    }

    [Fact]
    public void ShopSellsSkinsAndHelpItemsAndSavesThem()
    {
        GamePlayer p = TestKit.LoggedIn();
        ToLevelList(p);
        p.Run("send CanvasShop Init");
        p.Run("send CanvasShop BuyGold");
        p.Run("send CanvasShop BuySappire");
        // After the two shop purchases and this level-list purchase, the account shows 100 gold,
        // and the save holds 100 gold and 50 sappire.
        Assert.Contains("goldText: 100", p.Run("send CanvasLevelList BuyGold"));
        Assert.Contains("\"gold\":100,\"sappire\":50", AccountTests.Saved());
        Assert.Contains("skinProduct2Price", p.Screen());
        // SetIndice picks the product, and the confirmation panel must be active before the Buy
        // call fills in its price.
        p.Run("send skinProduct2 SetIndice");
        p.Run("send confirmationPanel SetActive true");
        p.Run("send CanvasShop BuySkinGold 100");
        // Paying 100 gold for skin 2 leaves 100 - 100 = 0 in both gold labels; the price label
        // goes because the skin is now owned.
        string screen = p.Run("send okButton SucessBuySkin");
        Assert.Contains("goldText: 0", screen);
        Assert.Contains("goldTextShop: 0", screen);
        Assert.DoesNotContain("skinProduct2Price", screen);
        p.Wait(2);
        // Tab 1 holds the help items; the two-second wait lets the skin purchase finish first.
        p.Run("send CanvasShop SelectTab 1");
        p.Run("send destroyCube SetIndice");
        p.Run("send confirmationPanel SetActive true");
        p.Run("send CanvasShop BuySkinSappire 20");
        // Raising the quantity from 1 to 2 at 20 sappire each gives a price of 40.
        Assert.Contains("priceText: 40", p.Run("send CanvasShop UpdateQuantItens 1"));
        screen = p.Run("send okButton SucessBuySkin");
        Assert.Contains("quantTextItens2: 2", screen);
        // 50 - 40 leaves 10 sappire, and the stock of destroyCube items becomes 2.
        Assert.Contains("sappireText: 10", screen);
        string saved = AccountTests.Saved();
        // "11" in skins marks both skins as owned, matching enabledSkins.
        Assert.Contains("\"gold\":0,\"sappire\":10,\"currentSkin\":0,\"skins\":\"11\"", saved);
        Assert.Contains("\"destroyCube\":2", saved);
        Assert.Equal(new[] { true, true }, GameManager.gm.enabledSkins);
    }

    [Fact]
    public void ShopRefusesTooDearAndLimitsQuantity()
    {
        GamePlayer p = WithCoins(150, 10);
        p.Run("send skinProduct2 SetIndice");
        p.Run("send confirmationPanel SetActive true");
        // 150 gold against a 200 price gives -50; a negative result disables okButton, so gold
        // stays at 150.
        Assert.Contains("resultText: -50", p.Run("send CanvasShop BuySkinGold 200"));
        Assert.StartsWith("okButton is disabled", p.Run("send okButton SucessBuySkin"));
        Assert.Equal(150, GameManager.gm.gold);
        // The panels are hidden between purchases so that each Buy call starts a fresh
        // confirmation.
        p.Run("send CanvasShop HideConfirmationPanels");
        p.Run("send CanvasShop SelectTab 1");
        p.Run("send moreFiveMoves SetIndice");
        p.Run("send confirmationPanel SetActive true");
        p.Run("send CanvasShop BuySkinGold 50");
        Assert.True(Interactable("okButton"));
        // At quantity 1 the decrease button is already disabled.
        Assert.StartsWith("decreaseButton is disabled", p.Run("send decreaseButton UpdateQuantItens -1"));
        p.Run("send increaseButton UpdateQuantItens 1");
        string screen = p.Run("send increaseButton UpdateQuantItens 1");
        // Two increases give quantity 3 at 50 each, 150, leaving 150 - 150 = 0; the next increase
        // is refused.
        Assert.Contains("priceText: 150", screen);
        Assert.Contains("resultText: 0", screen);
        Assert.StartsWith("increaseButton is disabled", p.Run("send increaseButton UpdateQuantItens 1"));
        p.Run("send decreaseButton UpdateQuantItens -1");
        p.Run("send decreaseButton UpdateQuantItens -1");
        Assert.False(Interactable("decreaseButton"));
        p.Run("send CanvasShop HideConfirmationPanels");
        p.Run("send confirmationPanel SetActive true");
        p.Run("send CanvasShop BuySkinGold 100");
        // At a price of 100, one increase gives 2 × 100 = 200 against 150 gold, so the result is
        // -50 and OK stays disabled.
        Assert.Contains("resultText: -50", p.Run("send increaseButton UpdateQuantItens 1"));
        Assert.StartsWith("okButton is disabled", p.Run("send okButton SucessBuySkin"));
        Assert.Equal(150, GameManager.gm.gold);
        p.Run("send CanvasShop HideConfirmationPanels");
        p.Run("send confirmationPanel SetActive true");
        // 10 sappire against a price of 20 gives -10.
        Assert.Contains("resultText: -10", p.Run("send CanvasShop BuySkinSappire 20"));
        Assert.False(Interactable("okButton"));
    }

    [Fact]
    public void SettingsChangeVolumesTabsSkinAndScreenAndBackSaves()
    {
        GamePlayer p = TestKit.LoggedIn();
        ToLevelList(p);
        // A new account shows a music volume of 75 in the input field.
        Assert.Contains("musicVolumeIF [75]", p.Run("send CanvasSettings Init"));
        string screen = p.Run("send CanvasSettings UpdateMusicVolumeInputField 40");
        Assert.Contains("musicVolumeIF [40]", screen);
        // The field's 0-100 value is applied to the playing music as 40 / 100 = 0.40.
        Assert.Contains("music: LevelList volume 0.40", screen);
        p.Run("type effectsVolumeIF 30");
        p.Run("send CanvasSettings UpdateEffectsVolumeSlider 30");
        Assert.Equal(30, GamePlayer.Find("effectsVolumeSlider").GetComponent<Slider>().value);
        // Every effect source takes 30 / 100 = 0.3.
        Assert.All(AudioManager.am.effects, e => Assert.Equal(0.3f, e.volume));
        p.Run("send CanvasSettings ResolutionsDropdownChanged 0");
        p.Run("send CanvasSettings FullscreenToggleChanged false");
        // Dropdown entry 0 is 1280 wide; the fullscreen toggle applies at once.
        Assert.Equal((1280, false), (Screen.currentResolution.width, Screen.fullScreen));
        p.Run("send CanvasSettings SelectTab 1");
        // The half-second wait lets the tab fade finish before the bodies' active flags are read.
        p.Wait(0.5f);
        Assert.False(GamePlayer.Find("bodyTabs0").activeSelf);
        Assert.True(GamePlayer.Find("bodyTabs1").activeSelf);
        p.Run("send CanvasSettings ChangeSkin 2");
        // The message is sent straight to CanvasSettings; skin number 2 maps to list index 1 in
        // SkinsList.
        Assert.Same(GameObject.FindWithTag("SkinsList").GetComponent<SkinsScript>().skins[1], GameManager.gm.currentSkin);
        Assert.Equal(1f, GamePlayer.Find("skinImage2").GetComponent<Unity.VectorGraphics.SVGImage>().color.a);
        p.Run("send CanvasSettings ButtonBackClick");
        // The saved resolution is still 1280 x 720 below, so ButtonBackClick wrote the settings
        // before this call moved the screen to 1920 x 1080 fullscreen.
        Screen.SetResolution(1920, 1080, true);
        Assert.False(GamePlayer.Find("CanvasSettings").activeSelf);
        string saved = AccountTests.Saved();
        Assert.Contains("\"musicVolume\":40,\"effectsVolume\":30", saved);
        Assert.Contains("\"resolution\":\"1280 x 720 @ 60Hz\"", saved);
    }

    [Fact]
    public void OnlyAnOwnedSkinIsChosenAndItIsKept()
    {
        GamePlayer p = TestKit.LoggedIn();
        // From the Menu to the settings' skins tab.
        void SkinsTab()
        {
            // The local function reuses the outer p, so after the reassignment below it drives the
            // restarted player.
            ToLevelList(p);
            p.Run("send CanvasSettings Init");
            p.Run("send CanvasSettings SelectTab 1");
            p.Wait(0.5f);
        }
        SkinsTab();
        // On a new account only skin 1 is owned, so the button for skin 2 is hidden and the send
        // is refused.
        Assert.StartsWith("skinButton2 is hidden", p.Run("send skinButton2 ChangeSkin 2"));
        AccountTests.Patch(p, "{\"skins\":\"11\"}");
        p = TestKit.Start(keepSave: true);
        SkinsTab();
        p.Run("send skinButton2 ChangeSkin 2");
        p.Run("send CanvasSettings ButtonBackClick");
        // Skin button 2 is stored as currentSkin 1, and a fresh start reads it back into
        // indiceSkin.
        Assert.Contains("\"currentSkin\":1", AccountTests.Saved());
        TestKit.Start(keepSave: true);
        Assert.Equal(1, GameManager.gm.indiceSkin);
    }

    [Fact]
    public void VolumeFieldAbove100IsHeldAt100()
    {
        GamePlayer p = TestKit.LoggedIn();
        ToLevelList(p);
        p.Run("send CanvasSettings Init");
        p.Run("type musicVolumeIF 150");
        // A typed 150 is clamped to 100, so the field, the slider, the music (1.00) and the
        // account data all hold 100.
        string screen = p.Run("send CanvasSettings UpdateMusicVolumeSlider 150");
        Assert.Contains("musicVolumeIF [100]", screen);
        Assert.Contains("music: LevelList volume 1.00", screen);
        Assert.Equal(100, GamePlayer.Find("musicVolumeSlider").GetComponent<Slider>().value);
        Assert.Equal(100, PlayerAccount.pa.pd.musicVolume);
    }

    [Fact]
    public void MenuMusicPlaysEffectsPlayAndMusicFadesOut()
    {
        GamePlayer p = TestKit.LoggedIn();
        // The Menu already plays the LevelList music at 0.75, the default 75.
        Assert.Contains("music: LevelList volume 0.75", p.Screen());
        Assert.Contains("effect: AddCoin volume 0.75", p.Run("send SoundEffect Play 6"));
        // An effect appears in the screen text only for the step that played it.
        Assert.DoesNotContain("effect:", p.Screen());
        ToLevelList(p);
        Assert.Single(AudioManager.am.musics, m => m.isPlaying);
        // StopMusic starts a fade: the volume reads 0.50 at once, MusicPlayer is removed, and the
        // music has stopped within half a second.
        Assert.Contains("music: LevelList volume 0.50", p.Run("send CanvasStartLevel StopMusic"));
        Assert.DoesNotContain(Engine.SceneObjects, o => o.name == "MusicPlayer");
        Assert.DoesNotContain("music:", p.Run("wait 0.5"));
        // Once the fade ends, the music source's volume is set back to 0.75 for its next use.
        Assert.Equal(0.75f, AudioManager.am.musics[0].volume);
    }

    [Fact]
    public void ScreenEffectsFadeCloseAndDelay()
    {
        // The Menu opens at 2 s; its Play button takes clicks 1.5 s later.
        GamePlayer p = AccountTests.Fresh(TestKit.Url);
        // At 2.5 s the Menu is open but Play does not take clicks until 3.5 s; the next 1.1 s wait
        // passes that point.
        p.Wait(2.5f);
        Assert.StartsWith("Play is disabled", p.Run("send Play LoadLevel 2"));
        p.Wait(1.1f);
        Image tile = GamePlayer.Find("CanvasCloseScreenTile").GetComponent<Image>();
        Assert.StartsWith("scene: Menu", p.Run("send Play LoadLevel 2"));
        // Right after the click the scene is still the Menu, with the close screen up but its tile
        // not yet enabled; the tile turns on by the time LevelList shows.
        Assert.True(GamePlayer.Find("CanvasCloseScreen").activeSelf);
        Assert.False(tile.enabled);
        Assert.StartsWith("scene: LevelList", p.Run("wait 0.5"));
        Assert.True(tile.enabled);
        p.Run("send CanvasSettings Init");
        float alpha = GamePlayer.Find("CanvasSettings").GetComponent<CanvasGroup>().alpha;
        // Just after Init the settings canvas is still fading in, at alpha 0.5 or less.
        Assert.InRange(alpha, 0, 0.5f);
        p.Run("send CanvasSettings SelectTab 1");
        p.Wait(0.1f);
        // At 0.1 s the old tab is mid-fade; by 0.5 s the settings are fully shown, tab 0 is off
        // and tab 1 is fully opaque.
        Assert.InRange(GamePlayer.Find("bodyTabs0").GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
        p.Wait(0.4f);
        Assert.True(GamePlayer.Find("CanvasSettings").GetComponent<CanvasGroup>().alpha >= 1);
        Assert.False(GamePlayer.Find("bodyTabs0").activeSelf);
        Assert.True(GamePlayer.Find("bodyTabs1").GetComponent<CanvasGroup>().alpha >= 1);
    }
}
