/*
 * Builds the Game scene and four tutorial scenes in code by registering a builder for each one
 * with SceneManager.AddScene. Prefabs creates the shared cube, checker, block, drop and transfer
 * prefabs only once, and every scene builder calls it before anything else. Board assembles the
 * managers, the editor grid, the column sensors, the transfer makers and the canvases that Game
 * and the tutorials share, and it picks either the target-bar variant or the gauge variant. Game
 * passes level data to Board. Tutorial passes null and then writes the managers' values itself.
 * Each tutorial canvas gets a ClipEvents that runs a closure after 0.5 s, and that closure reads
 * locals that are assigned after it is created.
 */
using System;
using System.Collections;
using System.Linq;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The Game scene (build index 3) and the tutorial scenes, with the prefab assets they share (made
/// once). Cubes are 0.9 boxes on columns 1 apart; the base and the top sensors are placed by
/// CubesManager. Objects a user or test addresses are named after the script field holding them.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// One slot per skin, each holding the number, plus and minus cube prefabs in that order. Index
    /// 0 of skin 0 is the only number block that Game and the tutorials use.
    /// </summary>
    static readonly GameObject[][] skins = new GameObject[2][];
    /// <summary>
    /// signs follows typeMenu order 0-3 (+ - x ÷). specials is indexed by a fixed slot, and Prefabs
    /// fills only slots 2 and 5-9.
    /// </summary>
    static GameObject[] signs, specials;
    /// <summary>
    /// transfer is assigned near the end of Prefabs, so its being non-null means the whole prefab
    /// set already exists.
    /// </summary>
    static GameObject checker, checkerInv, transfer;

    public static void Register()
    {
        // The five scenes are registered in this order, right after the menu-side scenes and
        // before End.
        SceneManager.AddScene("Game", Game);
        SceneManager.AddScene("SceneHowTo", HowTo);
        SceneManager.AddScene("SceneHowToDirections", Directions);
        SceneManager.AddScene("SceneHowToBrick", Brick);
        SceneManager.AddScene("SceneHowToPi", Pi);
    }

    /// <summary>
    /// The number, + and - cube prefabs of skin 0 or 1.
    /// </summary>
    public static GameObject[] SkinCubes(int skin)
    {
        // Prefabs returns at once after its first run, so this can be called from Scenes.SkinsList
        // before any game scene has been built.
        Prefabs();
        // A skin other than 0 or 1 throws an index exception.
        return skins[skin];
    }

    static void Prefabs()
    {
        // This guard stops a second scene load from duplicating every prefab.
        if (transfer != null)
            return;
        // The checkers must exist before the cubes, because Cube copies checker and checkerInv
        // into each CubeScript. Built later, those fields would stay null. The dx of -1 puts this
        // checker's puller one unit to the left, and checkerInv's puller one unit to the right.
        checker = Checker("checker", -1);
        checkerInv = Checker("checkerInv", 1);
        for (int s = 0; s < 2; s++)
            skins[s] = new[] { Cube("numberCube" + s, 4, "", s), Cube("plusCube" + s, 0, "+", s), Cube("minusCube" + s, 1, "-", s) };
        // The + and - entries reuse skin 0's prefab objects, so only the times and divide cubes
        // are newly built here.
        signs = new[] { skins[0][1], skins[0][2], Cube("timesCube", 2, "x", 0), Cube("divideCube", 3, "÷", 0) };
        specials = new GameObject[10];
        // The empty cube goes in special slot 2 and carries a child sprite for its shine.
        GameObject empty = Body("emptyCube", "Untagged", 0.9f);
        empty.AddComponent<CubeEmptyScript>();
        Obj("emptyShine", empty.transform).AddComponent<SpriteRenderer>();
        specials[2] = Engine.MakePrefab(empty);
        // One sprite per layer, on an asset that the blocks read.
        GameObject art = Obj("blockLevels");
        // The three level renderers live under one prefab, and every block prefab references this
        // same array.
        SpriteRenderer[] levels = Enumerable.Range(1, 3).Select(k => Sprite(Obj("blockLevel" + k, art.transform))).ToArray();
        Engine.MakePrefab(art);
        for (int k = 1; k <= 3; k++)
        {
            // Block k gets layers = k and is stored in specials[4 + k], so blocks 1 to 3 fill
            // slots 5 to 7.
            GameObject b = Body("block" + k, "Block", 0.9f);
            BlockScript bs = b.AddComponent<BlockScript>();
            bs.layers = k;
            bs.blockLevels = levels;
            Sprite(Obj("blockLayer", b.transform));
            specials[4 + k] = Engine.MakePrefab(b);
        }
        specials[8] = Body("drop", "Drop", 0.9f);
        specials[8].AddComponent<DropExitingScript>();
        GameObject mark = new GameObject("indestructible") { tag = "Indestructible" };
        Sprite(mark);
        specials[9] = Engine.MakePrefab(mark);
        // The transfer is a 0.5 kinematic trigger, which makes it half a cube wide and unaffected
        // by gravity.
        transfer = Body("cubeTransfer", "Transfer", 0.5f, true);
        transfer.AddComponent<CubeTransfer1Script>();
        // The transfer shows its value through a text on a canvas child.
        Text("text", Ui<Canvas>("canvas", transfer.transform).transform);
        // The drop and the transfer are turned into prefabs only after their components and
        // children are attached.
        Engine.MakePrefab(specials[8]);
        Engine.MakePrefab(transfer);
    }

    static SpriteRenderer Sprite(GameObject go)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        // Each renderer gets its own new Sprite instance.
        sr.sprite = new Sprite();
        return sr;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    // A square with a sprite, a body (dynamic, or kinematic for a trigger) and a box.
    static GameObject Body(string name, string tag, float size, bool trigger = false)
    {
        GameObject go = new GameObject(name) { tag = tag };
        Sprite(go);
        // Triggers are kinematic so that gravity never moves them. Solid bodies are dynamic so
        // that they fall and stack on the base.
        go.AddComponent<Rigidbody2D>().bodyType = trigger ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        Box(go, size, size, trigger);
        return go;
    }

    // typeMenu 4 is a number (child 0 a canvas holding the Text), 0-3 the signs + - x ÷.
    static GameObject Cube(string name, int typeMenu, string signal, int skin)
    {
        GameObject go = Body(name, "Cube", 0.9f);
        CubeScript cs = go.AddComponent<CubeScript>();
        cs.typeMenu = typeMenu;
        cs.signal = signal;
        cs.checker = checker;
        cs.checkerInv = checkerInv;
        // Only number cubes (typeMenu 4) get the canvas and text child. Sign cubes carry just
        // their signal string.
        if (typeMenu == 4)
            Text("text", Ui<Canvas>("canvas", go.transform).transform);
        if (skin == 1)
        {
            go.AddComponent<Animator>();
            go.AddComponent<SunSkinScript>();
        }
        return Engine.MakePrefab(go);
    }

    // Left behind where a direction cube settles: while its cell stays empty, the puller next to it
    // (dx: -1 left, 1 right) pulls that neighbour's cube into the cell.
    static GameObject Checker(string name, int dx)
    {
        // The checker and its puller reference each other: the puller's destiny is the checker's
        // transform, and the checker holds the puller object. Both boxes are 0.5 triggers.
        GameObject c = new GameObject(name) { tag = "Checker" };
        Box(c, 0.5f, 0.5f, true);
        GameObject p = Obj("puller", c.transform);
        p.transform.localPosition = new Vector3(dx, 0, 0);
        // The puller's collider starts disabled.
        Box(p, 0.5f, 0.5f, true).enabled = false;
        p.AddComponent<PullerScript>().destiny = c.transform;
        c.AddComponent<CheckerScript>().puller = p;
        return Engine.MakePrefab(c);
    }

    static void Game()
    {
        Prefabs();
        // A new LevelsData object is made each time the Game scene is built.
        LevelsDataScript data = Obj("LevelsData").AddComponent<LevelsDataScript>();
        data.adjust = 1;
        // Cloning gives the level data its own signs array, so writing to its slots leaves the
        // shared array untouched. The prefabs inside it are still shared.
        data.levels = LevelData.Levels(new[] { skins[0][0] }, (GameObject[])signs.Clone());
        Board(data, false);
    }

    static Text PanelText(string panel, string text, Transform parent, out GameObject go)
    {
        // PanelText returns the text and hands back the panel that holds it through go, so callers
        // can fill two fields in one call.
        go = Panel(panel, parent, false);
        return Text(text, go.transform);
    }

    /// <summary>
    /// Everything of the Game scene but the level data; a tutorial (data null) has no begin
    /// overlay and ends on a plain CanvasEndLevel panel that its tutorial canvas watches.
    /// </summary>
    static (LevelManager, CubesManager) Board(LevelsDataScript data, bool gauge)
    {
        GameObject cam = Obj("MainCamera");
        // The MainCamera tag is what lets Camera.main find this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        LevelManager lm = Obj("LevelManager").AddComponent<LevelManager>();
        CubesManager cm = Obj("CubesManager").AddComponent<CubesManager>();
        // Both managers share the same data object, which is null for the tutorials.
        lm.levelsData = cm.levelsData = data;
        lm.cubeDrop = specials[8];
        cm.specials = specials;
        GameObject close = lm.CanvasCloseScreen = CloseScreen();

        LevelEditorScript les = cm.les = Obj("LevelEditor").AddComponent<LevelEditorScript>();
        les.grid = Ui<GridLayoutGroup>("cubesEditorPanel", Ui<Canvas>("CanvasEditor").transform);
        les.grid.constraintCount = 9;
        lm.cubesEditorPanel = cm.cubesEditorPanel = les.panelBlocks = les.grid.transform;
        // All 81 cells share these ten sprites, named type0 to type9.
        Sprite[] types = Enumerable.Range(0, 10).Select(i => new Sprite { name = "type" + i }).ToArray();
        // There are 81 cells, and their child index is what Tutorial's cell pairs address through
        // GetChild.
        for (int i = 0; i < 81; i++)
        {
            CubeEditorScript cell = Ui<Image>("cubesEditor" + i, les.panelBlocks).gameObject.AddComponent<CubeEditorScript>();
            cell.types = types;
            cell.img = cell.GetComponent<Image>();
        }

        GameObject ground = Obj("baseLevel");
        ground.tag = "BaseLevel";
        // The base is a solid 10 by 1 box that the dynamic cubes come to rest on.
        Box(ground, 10, 1, false);
        cm.baseLevel = ground.transform;
        // A sensor overlaps only the top row's cube of its column once the cubes rest.
        cm.qCubes = new QuantCubesScript[9];
        // There is one sensor per column. With simulation off and zero gravity, these bodies stay
        // where CubesManager places them.
        for (int i = 0; i < 9; i++)
        {
            GameObject q = Obj("qCubes" + i);
            Box(q, 0.5f, 0.2f, true);
            Rigidbody2D rb = q.AddComponent<Rigidbody2D>();
            rb.simulated = false;
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.gravityScale = 0;
            cm.qCubes[i] = q.AddComponent<QuantCubesScript>();
        }

        cm.normalMat = new Material();
        cm.errorMat = new Material { color = Color.red };
        cm.lr = Obj("lr").AddComponent<LineRenderer>();
        cm.lr.material = cm.normalMat;
        cm.lrPointer = Obj("lrPointer").AddComponent<LineRenderer>();
        for (int i = 0; i < 8; i++)
            cm.lrPoints.Add(Obj("lrPoints" + i, cm.lr.transform, false));
        cm.accountCanvas = Ui<Canvas>("accountCanvas", null, false);
        cm.accountText = Text("accountText", cm.accountCanvas.transform);
        cm.unlearnedAccountCanvas = Ui<Canvas>("unlearnedAccountCanvas", null, false);
        Ui<Image>("unlearnedPanel", cm.unlearnedAccountCanvas.transform);
        Transform texts = Obj("unlearnedTexts", cm.unlearnedAccountCanvas.transform).transform;
        Text("unlearnedText", texts);
        Text("unlearnedAccountText", texts);
        cm.canvasShuffle = Ui<Canvas>("canvasShuffle", null, false).gameObject;
        cm.canvasShuffle.AddComponent<FadeInScript>();
        cm.canvasShuffle.AddComponent<FadeOutScript>();
        Text("shuffleText", cm.canvasShuffle.transform, "Embaralhando");

        // Where the chain's cubes fly; the left and right transfer makers send the result on.
        Transform destination = Obj("Destination").transform;
        // For example, the left maker sits at (0, 5, 0) and the right one at local x 8, so the
        // right maker lands at (8, 5, 0).
        destination.position = new Vector3(0, 5, 0);
        cm.cubeDestiny = Obj("cubeDestiny", destination).transform;
        GameObject left = Obj("CreateCubeTransferLeft", destination);
        Sprite(left);
        Box(left, 0.9f, 0.9f, true);
        Text resultText = Text("resultText", left.transform);
        GameObject right = Obj("CreateCubeTransferRight", destination);
        right.transform.localPosition = new Vector3(8, 0, 0);
        SpriteRenderer srRight = Sprite(right);
        // The right maker's sprite starts hidden, and the transfer script receives the renderer so
        // it can control it.
        srRight.enabled = false;
        Text resultTextRight = Text("resultTextRight", right.transform);
        // Only the Pi tutorial passes gauge = true. Every other board gets the target bar.
        if (!gauge)
        {
            CreateCubeTransferScript ct = left.AddComponent<CreateCubeTransferScript>();
            ct.cubeTransfer = transfer;
            ct.resultText = resultText;
            ct.createCubeTransferRight = right.transform;
            ct.resultTextRight = resultTextRight;
            ct.srRight = srRight;
            Transform bar = Obj("PositionTargetBar").transform;
            PositionTargetScript pt = ct.ptS = Obj("positionTarget", bar).AddComponent<PositionTargetScript>();
            Text("resultTarget", pt.transform);
            Box(pt.gameObject, 0.5f, 0.5f, true);
            pt.prBases = Obj("prBases", bar).transform;
            for (int j = 0; j < 3; j++)
                Obj("prBases" + j, pt.prBases, false);
            pt.targetPos = Obj("targetPos", bar).transform;
            pt.positionResult = Obj("positionResult", bar).transform;
            // The target and the result position both start at (5, 5, 0).
            pt.transform.position = pt.positionResult.position = new Vector3(5, 5, 0);
            lm.textNumberObjectives = Text("textNumberObjectives", bar);
        }
        else
        {
            CreateCubeTransferGeerScript ct = left.AddComponent<CreateCubeTransferGeerScript>();
            ct.cubeTransfer = transfer;
            ct.resultText = resultText;
            ct.createCubeTransferRight = right.transform;
            ct.resultTextRight = resultTextRight;
            ct.srRight = srRight;
            Transform g = Obj("Gauge").transform;
            VaccineLiquidScript vl = ct.vlS = Ui<VaccineLiquidScript>("vaccineLiquid", g);
            vl.mark = (RectTransform)Ui<Image>("mark", g).transform;
            Text("resultTarget", Obj("gaugeTarget", g).transform);
            lm.textNumberObjectives = Text("textNumberObjectives", g);
            DestinationScript d = Obj("posDestination").AddComponent<DestinationScript>();
            // The destination is tagged Transfer, the same tag the transfer prefab carries.
            d.tag = "Transfer";
            d.vlS = vl;
            Box(d.gameObject, 0.5f, 0.5f, true);
            // In the gauge variant, transfers head to (4, 5, 0).
            d.transform.position = new Vector3(4, 5, 0);
            ct.posDestination = d.transform;
        }

        CanvasGameScript game = Ui<CanvasGameScript>("CanvasGame");
        Transform c = game.transform;
        game.movesText = PanelText("movesPanel", "movesText", c, out game.movesPanel);
        lm.restamText = Text("restamText", game.movesPanel.transform, "Restam");
        lm.jogadasText = Text("jogadasText", game.movesPanel.transform, "jogadas");
        lm.textMoves = game.movesText.gameObject;
        lm.textMovesAnim = lm.textMoves.AddComponent<Animator>();
        // The time text is stored on the canvas script, and its object is also stored on the
        // LevelManager.
        lm.textTime = (game.timeText = PanelText("timePanel", "timeText", c, out game.timePanel)).gameObject;
        lm.textResultTarget = PanelText("resultPanel", "textResultTarget", c, out game.resultPanel).gameObject;
        Transform missions = Obj("missionsList", Obj("missions", c, false).transform).transform;
        lm.dropText = game.dropText = PanelText("dropPanel", "dropText", missions, out game.dropPanel);
        lm.destroyText = game.destroyText = PanelText("destroyPanel", "destroyText", missions, out game.destroyPanel);
        lm.starsSprite = new SVGImage[3];
        lm.startsText = new Text[3];
        // Each star image gets a text child, so starsSprite[i] and startsText[i] always refer to
        // the same star.
        for (int i = 0; i < 3; i++)
            lm.startsText[i] = Text("startsText" + i, (lm.starsSprite[i] = Ui<SVGImage>("starsSprite" + i, c)).transform);
        game.moreMovesQuantText = Text("moreMovesQuantText", Ui<Image>("moreMoves", c).transform);
        game.changeCubePositionQuantText = Text("changeCubePositionQuantText", Ui<Image>("changeCubePosition", c).transform);
        game.destroyCubeQuantText = Text("destroyCubeQuantText", Ui<Image>("destroyCube", c).transform);

        // A non-null data means a real level, which gets the begin overlay and the scored end
        // canvas.
        if (data != null)
        {
            BeginOverlay();
            CanvasEndLevelScript end = Ui<CanvasEndLevelScript>("CanvasEndLevel", null, false);
            end.textLevel = Text("endLevelText", end.transform);
            end.starsImage = Enumerable.Range(0, 3).Select(i => Text("starsImage" + i, end.transform, "*").gameObject).ToArray();
            end.CanvasCongratulations = Text("CanvasCongratulations", end.transform, "Parabéns!").gameObject;
            // The stars and the congratulations text start hidden.
            foreach (GameObject hidden in end.starsImage.Append(end.CanvasCongratulations))
                hidden.SetActive(false);
            lm.CanvasEndLevel = end.gameObject;
        }
        else
            lm.CanvasEndLevel = Panel("CanvasEndLevel", null, false);
        CanvasGameOverScript over = Ui<CanvasGameOverScript>("CanvasGameOver", null, false);
        over.textLevel = Text("gameOverLevelText", over.transform);
        Text("gameOverText", over.transform, "Fim de jogo");
        lm.CanvasGameOver = over.gameObject;
        GameObject pause = Panel("CanvasPause", null, false);
        pause.AddComponent<CanvasPauseScript>();
        pause.AddComponent<PlayMusicScript>();
        Text("pauseLevelText", Obj("pausePanel", pause.transform).transform);
        GameObject account = Panel("CanvasNewAccount", null, false);
        lm.newAccountText = Text("newAccountText", account.transform);
        lm.newAccountText.gameObject.AddComponent<AccountAnimation>().startButton = Button("startButton", account.transform, false);
        // The close screen is reused, and a new skins list is built for the settings canvas.
        Scenes.Settings(close, Scenes.SkinsList());
        return (lm, cm);
    }

    // The level's begin overlay, which plays the next theme; the tutorials hold none.
    static void BeginOverlay()
    {
        CanvasBeginLevelScript begin = Ui<CanvasBeginLevelScript>("CanvasBeginLevel");
        // The overlay fades out over 0.3 s.
        begin.gameObject.AddComponent<FadeOutScript>().time = 0.3f;
        Transform b = begin.transform;
        begin.levelText = Text("beginLevelText", b);
        begin.movesText = PanelText("beginMovesPanel", "beginMovesText", b, out begin.movesPanel);
        begin.timeText = PanelText("beginTimePanel", "beginTimeText", b, out begin.timePanel);
        begin.resultTargetText = PanelText("beginResultPanel", "beginResultTargetText", b, out begin.resultPanel);
        begin.numberObjectivesText = Text("beginNumberObjectivesText", begin.resultPanel.transform);
        // The objectives count sits inside the result panel but starts hidden.
        begin.numberObjectivesText.gameObject.SetActive(false);
        begin.dropText = PanelText("beginDropPanel", "beginDropText", b, out begin.dropPanel);
        begin.destroyText = PanelText("beginDestroyPanel", "beginDestroyText", b, out begin.destroyPanel);
        begin.helpersPanels = new GameObject[3];
        begin.helpersTexts = new Text[3];
        for (int i = 0; i < 3; i++)
            begin.helpersTexts[i] = PanelText("beginHelpersPanels" + i, "beginHelpersTexts" + i, b, out begin.helpersPanels[i]);
    }

    /// <summary>
    /// A tutorial's board: no level data, the managers' values set here; cells holds pairs of
    /// editor cell and type.
    /// </summary>
    static (LevelManager, CubesManager) Tutorial(bool gauge, int level, int[] targets, string account, int numbers, int[] signList, params int[] cells)
    {
        // Board reads specials and transfer, so the prefabs must exist before it runs.
        Prefabs();
        var (lm, cm) = Board(null, gauge);
        lm.level = level;
        lm.moves = 10;
        lm.resultTarget = targets;
        lm.newAccount = account;
        // These are the stars thresholds 2, 5 and 8.
        lm.starsValue = new[] { 2, 5, 8 };
        cm.dimension = 5;
        cm.probabilityNumbers = 6;
        cm.limitCubesAccount = 3;
        cm.blockNumbers = new[] { skins[0][0] };
        cm.blockSigns = (GameObject[])signs.Clone();
        // The numbers run from 1 to numbers, with an even integer share each. For example, numbers
        // = 3 gives [1, 2, 3] with 33 each, because 100 / 3 truncates and the total comes to 99.
        cm.listNumber = Enumerable.Range(1, numbers).ToList();
        cm.listSign = signList.ToList();
        cm.listProbabilities = cm.listNumber.Select(n => 100 / numbers).ToList();
        // The cells come as pairs of cell index and type. For Directions, 21, 3, 23, 4 sets cell
        // 21 to type 3 and cell 23 to type 4. An odd count throws when cells[i + 1] is read.
        for (int i = 0; i < cells.Length; i += 2)
            lm.cubesEditorPanel.GetChild(cells[i]).GetComponent<CubeEditorScript>().type = cells[i + 1];
        return (lm, cm);
    }

    // The tutorial's canvas with its script, LoadLevelScript and an animation clip's events.
    static T HowToCanvas<T>(string name, LevelManager lm, Action events) where T : MonoBehaviour
    {
        T canvas = Ui<T>(name);
        // The load script takes the board's close screen.
        canvas.gameObject.AddComponent<LoadLevelScript>().CanvasCloseScreen = lm.CanvasCloseScreen;
        canvas.gameObject.AddComponent<ClipEvents>().events = events;
        return canvas;
    }

    static T TextWith<T>(string name, Transform parent, string text = "") where T : MonoBehaviour
    {
        return Text(name, parent, text).gameObject.AddComponent<T>();
    }

    static void HowTo()
    {
        var (lm, cm) = Tutorial(false, 1, new[] { 6 }, "3 + 3", 3, new[] { 0 });
        // These start null, but the closure captures the variables and not their values. They are
        // assigned below, well before ClipEvents runs the closure 0.5 s after Start.
        MovesTextHowTo moves = null;
        SetTextAnimationScript say = null;
        LineRendererHowToScript line = null;
        CanvasHowToScript h = HowToCanvas<CanvasHowToScript>("CanvasHowTo", lm, () =>
        {
            moves.SetText("Cada conta gasta uma jogada");
            say.SetText("Arraste sobre número, sinal e número");
            // This adds line points at x = 2, 3 and 4, all at y = -1.95.
            for (int x = 2; x <= 4; x++)
            {
                line.AddPointX(x);
                line.AddPointY(-1.95f);
            }
        });
        // The how-to canvas gets an empty cubes array.
        h.cubes = new GameObject[0];
        moves = TextWith<MovesTextHowTo>("howToMoves", h.transform);
        say = TextWith<SetTextAnimationScript>("howToText", h.transform);
        say.t = say.GetComponent<Text>();
        line = Obj("howToLine", h.transform).AddComponent<LineRendererHowToScript>();
        line.gameObject.AddComponent<LineRenderer>();
        Text("howToTitle", h.transform, "Como jogar");
    }

    static void Directions()
    {
        // The target is 8 for the sum 4 + 4, with numbers 1 to 4 and only the + sign.
        var (lm, cm) = Tutorial(false, 1, new[] { 8 }, "4 + 4", 4, new[] { 0 }, 21, 3, 23, 4);
        SetTextAnimationScript2 say = null;
        CanvasHowToDirectionsScript d = HowToCanvas<CanvasHowToDirectionsScript>("CanvasHowToDirections", lm, () =>
        {
            say.__SetIndex(0);
            say.__SetText("Um cubo com seta puxa para o seu lugar o cubo ao lado");
        });
        // say is assigned here, after the closure that uses it has been created.
        say = TextWith<SetTextAnimationScript2>("directionsText", d.transform);
        say.t = new[] { say.GetComponent<Text>() };
        Text("directionsTitle", d.transform, "Setas");
        Text("directionsCongratulations", d.transform, "Muito bem!").gameObject.SetActive(false);
    }

    static void Brick()
    {
        // Level 51 has no numeric target. Cells 21, 22 and 23 get types 5, 6 and 7, and destroying
        // objects counts instead.
        var (lm, cm) = Tutorial(false, 51, new int[0], "5 + 5", 5, new[] { 0 }, 21, 5, 22, 6, 23, 7);
        lm.useObjectsDestroy = true;
        SetTextAnimationVectorScript say = null;
        CanvasHowToBrickScript k = HowToCanvas<CanvasHowToBrickScript>("CanvasHowToBrick", lm, () =>
        {
            say.__SetIndex(0);
            say.__SetText("Contas ao lado de um tijolo tiram uma camada");
        });
        say = TextWith<SetTextAnimationVectorScript>("brickText", k.transform);
        say.t = new[] { say.GetComponent<Text>() };
        Text("brickTitle", k.transform, "Tijolos");
    }

    static void Pi()
    {
        // This is the only gauge board, with numbers 1 to 9 and the signs + and ÷. The target 6 is
        // not the result of its sample 9 ÷ 3.
        var (lm, cm) = Tutorial(true, 75, new[] { 6 }, "9 ÷ 3", 9, new[] { 0, 3 });
        GameObject panel = Panel("CanvasInfoInventor", null, false);
        panel.AddComponent<HowToScript>();
        CanvasInfoInventorScript info = panel.AddComponent<CanvasInfoInventorScript>();
        info.avatar = Ui<Image>("avatar", panel.transform);
        info.inventorNameText = Text("inventorNameText", panel.transform);
        info.infoText = Text("infoText", panel.transform);
        CanvasHowToPiScript p = HowToCanvas<CanvasHowToPiScript>("CanvasHowToPi", lm, () =>
        {
            // The info panel is shown and filled only when the clip events fire.
            panel.SetActive(true);
            info.SetAvatar(new Sprite());
            info.SetInventorName("Leonardo Fibonacci");
            info.SetInfoText("Levou à Europa os algarismos com que dividimos");
        });
        Text("piText", p.transform, "Divida e encha o medidor");
        Text("piTitle", p.transform, "Divisão");
    }
}

/// <summary>
/// Stands in for the engine's animation of a tutorial canvas: its clip's events, at 0.5 s.
/// </summary>
public class ClipEvents : MonoBehaviour
{
    public Action events;

    /// <summary>
    /// Start runs as a coroutine, so the events fire once, half a second after the object starts. A
    /// null events throws at that point.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        events();
    }
}
