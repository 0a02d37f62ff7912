/*
 * Registers the menu-side scenes and builds each one in code. Register adds Splash, Menu and
 * LevelList, then lets GameScenes add its scenes, then adds End, which keeps registration in build
 * order. Splash creates the account, game and audio managers and schedules level 1 to load. Menu,
 * LevelList and the game board each build their own skins list, and they reuse Settings by passing
 * in the current scene's close screen. LevelList places one button per level from LevelData and
 * attaches the start panel and the shop, and the shop shares the level list's currency texts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The menu-side scenes in build order: 0 Splash, 1 Menu, 2 LevelList, then GameScenes' Game and
/// tutorials, then End. Objects a user addresses are named after the script field holding them.
/// </summary>
public static class Scenes
{
    public static void Register(string url)
    {
        // The lambda captures url, so Splash receives it whenever the scene is built.
        SceneManager.AddScene("Splash", () => Splash(url));
        SceneManager.AddScene("Menu", Menu);
        SceneManager.AddScene("LevelList", LevelList);
        GameScenes.Register();
        SceneManager.AddScene("End", End);
    }

    /// <summary>
    /// The persistent objects, the opening screen, a floating number and the FPS counter.
    /// </summary>
    static void Splash(string url)
    {
        // The url given to Register ends up on the PlayerAccount.
        Obj("PlayerAccount").AddComponent<PlayerAccount>().url = url;
        GameManager gm = Obj("GameManager").AddComponent<GameManager>();
        gm.firstTime = true;
        // There are three help items, each starting with a count of zero and enabled. Both skins
        // start disabled.
        gm.quantHelpItens = new int[3];
        gm.enabledHelpItens = new[] { true, true, true };
        gm.enabledSkins = new bool[2];
        AudioManager am = Obj("AudioManager").AddComponent<AudioManager>();
        // This makes one AudioSource child per enum name, in GetNames order, named after that
        // name.
        am.musics = Sources<Songs>(am.transform);
        am.effects = Sources<Effects>(am.transform);
        // Building the skins list also triggers GameScenes' one-time prefab build.
        SkinsList();
        LoadLevelTimeScript load = Obj("LoadLevelTime").AddComponent<LoadLevelTimeScript>();
        load.time = 2;
        // Level 1 is Menu in the build order above.
        load.level = 1;
        OpenScreen();
        NumberBackgroundScript number = Text("NumberBackground", null).gameObject.AddComponent<NumberBackgroundScript>();
        number.origin = Obj("origin").transform;
        number.destiny = Obj("destiny").transform;
        // The floating number starts at its origin, y = -15, and its destiny is at y = 15.
        number.transform.position = number.origin.position = new Vector3(0, -15, 0);
        number.destiny.position = new Vector3(0, 15, 0);
        CanvasFPSScript fps = Ui<CanvasFPSScript>("CanvasFPS");
        fps.textFPS = Text("textFPS", fps.transform);
    }

    static AudioSource[] Sources<E>(Transform parent) where E : struct, Enum
    {
        return Enum.GetNames<E>().Select(n => Obj(n, parent).AddComponent<AudioSource>()).ToArray();
    }

    internal static GameObject SkinsList()
    {
        // Each call creates a new SkinsList object tagged SkinsList.
        GameObject go = Obj("SkinsList");
        go.tag = "SkinsList";
        go.AddComponent<SkinsScript>().skins = Enumerable.Range(0, 2).Select(i =>
        {
            // Both Skin components sit on the same object, and skin i takes SkinCubes(i).
            Skin s = go.AddComponent<Skin>();
            s.background = new Sprite();
            s.cubes = GameScenes.SkinCubes(i);
            s.cubeTransferColor = new Material();
            return s;
        }).ToArray();
        return go;
    }

    static void Menu()
    {
        GameObject close = CloseScreen();
        AccountPanelScript ap = Ui<AccountPanelScript>("AccountPanel");
        Transform t = ap.transform;
        ap.loginPanel = Panel("loginPanel", t);
        ap.usernameLoginText = Field("usernameLoginText", ap.loginPanel.transform);
        ap.passwordLoginText = Field("passwordLoginText", ap.loginPanel.transform);
        ap.createAccountPanel = Panel("createAccountPanel", t, false);
        ap.usernameText = Field("usernameText", ap.createAccountPanel.transform);
        ap.emailText = Field("emailText", ap.createAccountPanel.transform);
        ap.passwordText = Field("passwordText", ap.createAccountPanel.transform);
        ap.passwordText2 = Field("passwordText2", ap.createAccountPanel.transform);
        ap.emailConfirmationPanel = Panel("emailConfirmationPanel", t, false);
        ap.keyEmailConfirmationText = Field("keyEmailConfirmationText", ap.emailConfirmationPanel.transform);
        ap.resetPasswordPanel = Panel("resetPasswordPanel", t, false);
        ap.emailNewPassText = Field("emailNewPassText", ap.resetPasswordPanel.transform);
        ap.newPasswordPanel = Panel("newPasswordPanel", t, false);
        ap.codeText = Field("codeText", ap.newPasswordPanel.transform);
        ap.passwordNewPassText = Field("passwordNewPassText", ap.newPasswordPanel.transform);
        ap.passwordNewPassText2 = Field("passwordNewPassText2", ap.newPasswordPanel.transform);
        ap.loadingGamePanel = Panel("loadingGamePanel", t);
        ap.errorText = MessagePanel("errorMessagePanel", "errorText", t);
        // MessagePanel returns the text, and the panel itself is recovered as that text's parent.
        ap.errorMessagePanel = ap.errorText.transform.parent.gameObject;
        ap.confirmText = MessagePanel("confirmMessagePanel", "confirmText", t);
        ap.confirmMessagePanel = ap.confirmText.transform.parent.gameObject;
        Sound();
        SkinsList();
        // The play button turns interactable 1.5 s after the menu opens.
        Button play = Button("Play", null, false);
        play.gameObject.AddComponent<UpdateInteractableScript>().time = 1.5f;
        play.gameObject.AddComponent<LoadLevelScript>().CanvasCloseScreen = close;
    }

    // The music player (tag MusicPlayer) and an object whose Play(int) plays an effect.
    static void Sound()
    {
        Obj("MusicPlayer").AddComponent<MusicPlayerScript>().tag = "MusicPlayer";
        Obj("SoundEffect").AddComponent<PlaySoundEffectScript>();
    }

    static void LevelList()
    {
        GameObject close = CloseScreen();
        Sound();
        GameObject skins = SkinsList();

        CanvasLevelListScript list = Ui<CanvasLevelListScript>("CanvasLevelList");
        list.canvasCloseScreen = close;
        list.goldText = Text("goldText", list.transform);
        list.sappireText = Text("sappireText", list.transform);
        list.pathImage = Ui<Image>("pathImage", list.transform).transform;
        Ui<Image>("pathLine", list.pathImage);
        // The list needs only the level values, so no prefabs are passed.
        foreach (Level l in LevelData.Levels(null, null))
        {
            LevelButtonScript b = Button("level" + l.level, list.pathImage, false).gameObject.AddComponent<LevelButtonScript>();
            // The buttons stack 100 units apart, so level 3 sits at y = 300.
            b.transform.localPosition = new Vector3(0, 100 * l.level, 0);
            b.level = l.level;
            b.moves = l.moves;
            // The cast truncates the time toward zero.
            b.time = (int)l.time;
            // The game plays the targets from the last one.
            b.resultTarget = l.resultTarget.Length > 0 ? l.resultTarget[l.numberObjectives - 1] : 0;
            b.numberObjectives = l.numberObjectives;
            b.objectsToDrop = l.objectsToDrop;
            b.ObjectsToDestroy = l.objectsToDestroy;
        }

        // The start panel uses the same close screen and level path as the list.
        CanvasStartLevelScript start = Ui<CanvasStartLevelScript>("CanvasStartLevel");
        Transform s = start.transform;
        s.gameObject.AddComponent<Canvas>();
        FadeIn(s.gameObject);
        start.levelButtonImage = list.pathImage;
        start.CanvasCloseScreen = close;
        start.levelText = Text("levelText", s).gameObject;
        start.movementsPanel = Panel("movementsPanel", s, false);
        start.movesText = Text("movesText", start.movementsPanel.transform).gameObject;
        start.timePanel = Panel("timePanel", s, false);
        start.timeText = Text("timeText", start.timePanel.transform);
        start.resultPanel = Panel("resultPanel", s, false);
        start.resultTargetText = Text("resultTargetText", start.resultPanel.transform).gameObject;
        start.numberObjectivesText = Text("numberObjectivesText", start.resultPanel.transform);
        start.dropPanel = Panel("dropPanel", s, false);
        start.dropText = Text("dropText", start.dropPanel.transform).gameObject;
        start.destroyPanel = Panel("destroyPanel", s, false);
        start.destroyText = Text("destroyText", start.destroyPanel.transform).gameObject;
        start.blocksClickPanel = Panel("blocksClickPanel", s, false);
        start.helpersPanels = new GameObject[3];
        start.helpersTexts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            start.helpersPanels[i] = Panel("helpersPanels" + i, s, false);
            start.helpersTexts[i] = Text("helpersTexts" + i, start.helpersPanels[i].transform);
        }

        Shop(list);
        Settings(close, skins);
    }

    // A fade in of 0.3 s that shows the object first.
    static void FadeIn(GameObject go)
    {
        FadeInScript f = go.AddComponent<FadeInScript>();
        f.time = 0.3f;
        f.active = true;
    }

    static void Shop(CanvasLevelListScript list)
    {
        CanvasShopScript shop = Ui<CanvasShopScript>("CanvasShop", null, false);
        Transform t = shop.transform;
        // The shop fades in over 0.3 s when it is shown.
        FadeIn(shop.gameObject);
        shop.tabs = new[] { Button("shopTabs0", t), Button("shopTabs1", t) };
        shop.selectedColor = new Color(1, 0.8f, 0.2f);
        shop.normalColor = Color.white;
        shop.goldTextLL = list.goldText;
        // The shop holds the level list's own currency texts.
        shop.sappireTextLL = list.sappireText;
        shop.goldTextShop = Text("goldTextShop", t);
        shop.sappireTextShop = Text("sappireTextShop", t);
        // Products: skin k (productId k) under skinsImage, help item k (productId k) under helpItens.
        shop.skinsImage = Obj("skinsImage", t).transform;
        // The skin products get ids 1 and 2.
        for (int k = 1; k <= 2; k++)
            Product("skinProduct" + k, k, shop.skinsImage, "200 gold, 20 sappire");
        Transform help = Obj("helpItens", t).transform;
        // The Select index sets the help items' ids to 0, 1 and 2, and each count text sits under
        // its product.
        shop.quantTextItens = new[] { "moreFiveMoves", "changeCubePosition", "destroyCube" }
            .Select((n, k) => Text("quantTextItens" + k, Product(n, k, help, "50 gold, 5 sappire"))).ToArray();

        shop.confirmationPanelBackGround = Panel("confirmationPanelBackGround", t, false);
        GameObject c = shop.confirmationPanel = Panel("confirmationPanel", t, false);
        shop.goldImage = Ui<Image>("goldImage", c.transform, false).gameObject;
        shop.sappireImage = Ui<Image>("sappireImage", c.transform, false).gameObject;
        shop.playerText = Text("playerText", c.transform);
        shop.priceText = Text("priceText", c.transform);
        shop.resultText = Text("resultText", c.transform);
        shop.okButton = Button("okButton", c.transform);
        shop.increaseButton = Button("increaseButton", c.transform);
        shop.decreaseButton = Button("decreaseButton", c.transform, false);
        // The increase and decrease buttons start hidden.
        shop.increaseButton.gameObject.SetActive(false);
        shop.decreaseButton.gameObject.SetActive(false);
        shop.sucessBuyPanel = Panel("sucessBuyPanel", t, false);
    }

    static Transform Product(string name, int id, Transform parent, string price)
    {
        ProductScript p = Ui<ProductScript>(name, parent);
        p.productId = id;
        Text(name + "Price", p.transform, price);
        return p.transform;
    }

    internal static void Settings(GameObject close, GameObject skins)
    {
        CanvasSettingsScript set = Ui<CanvasSettingsScript>("CanvasSettings", null, false);
        Transform t = set.transform;
        FadeIn(set.gameObject);
        set.CanvasCloseScreen = close;
        set.skinsList = skins;
        set.selectedColor = new Color(1, 0.8f, 0.2f);
        set.normalColor = Color.white;
        set.tabs = new[] { Button("settingsTabs0", t), Button("settingsTabs1", t) };
        // Each tab's body fades in, and fades out over 0.3 s with deactive set.
        set.bodyTabs = new[] { Panel("bodyTabs0", t), Panel("bodyTabs1", t, false) };
        foreach (GameObject body in set.bodyTabs)
        {
            FadeIn(body);
            FadeOutScript f = body.AddComponent<FadeOutScript>();
            f.time = 0.3f;
            f.deactive = true;
        }
        Transform b = set.bodyTabs[0].transform;
        set.usernameText = Text("usernameText", b);
        set.emailIF = Field("emailIF", b);
        set.musicVolumeIF = Field("musicVolumeIF", b);
        set.musicVolumeSlider = Ui<Slider>("musicVolumeSlider", b);
        set.effectsVolumeIF = Field("effectsVolumeIF", b);
        set.effectsVolumeSlider = Ui<Slider>("effectsVolumeSlider", b);
        Transform screen = Obj("resolutionsPanel", b).transform;
        set.resolutionsDropdown = Ui<Dropdown>("resolutionsDropdown", screen);
        set.fullscreenToggle = Ui<Toggle>("fullscreenToggle", screen);
        // Skin k's button, with its image as child 0, is child k-1 of the skins tab's first child.
        set.skinsImageTransform = Obj("skinsImageTransform", set.bodyTabs[1].transform).transform;
        // Each skin image starts dimmed by a partial alpha.
        for (int k = 1; k <= 2; k++)
            Ui<Unity.VectorGraphics.SVGImage>("skinImage" + k, Button("skinButton" + k, set.skinsImageTransform).transform)
                .color = new Color(1, 1, 1, 0.3137255f);
    }

    static void End()
    {
        Obj("EndLevel").AddComponent<EndLevelScript>();
        // End's menu object takes a new close screen.
        Obj("Menu").AddComponent<LoadLevelScript>().CanvasCloseScreen = CloseScreen();
    }
}
