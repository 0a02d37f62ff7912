/*
 * Plays the Game scene and the tutorial scenes through a GamePlayer and checks the screen text,
 * the static managers (LevelManager.lm, CubesManager.cm, GameManager.gm, AudioManager.am) and the
 * saved account. Level seeds Random with the level number before loading scene index 3, so each
 * level opens on the same board every run. Row then writes chosen numbers and operators onto the
 * cubes along a row and returns a "drag x,y ..." command, so a test can play an exact equation.
 * The board is read through cube positions: columns are whole x values, and rows are 0.9 apart
 * (-2.85, -1.95, -1.05, -0.15, 0.75, 1.65).
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Playing: the Game scene and the tutorials, driven through the player.
/// </summary>
public class PlayTests
{
    // A new account playing that level on a known board, the begin overlay gone.
    static GamePlayer Level(int level, GamePlayer p = null)
    {
        p ??= TestKit.LoggedIn();
        // currentLevel must be set before the load, because the scene reads it while building the
        // board.
        GameManager.gm.currentLevel = level;
        // The seed comes before the load so the scene's own random draws give a repeatable board.
        UnityEngine.Random.InitState(level);
        SceneManager.LoadScene(3);
        p.Wait(3);
        return p;
    }

    /// <summary>
    /// Invariant culture keeps the decimal point a dot; a comma decimal would clash with the comma
    /// between x and y in drag and tap commands. For example, -1.95f gives "-1.95" and 3f gives
    /// "3".
    /// </summary>
    static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    static CubeScript[] Cubes() => GameObject.FindGameObjectsWithTag("Cube").Select(g => g.GetComponent<CubeScript>()).ToArray();

    /// <summary>
    /// Takes the cube nearest the point rather than an exact match, so small position drift does
    /// not matter; First throws if no cube exists.
    /// </summary>
    static CubeScript At(float x, float y) => Cubes().OrderBy(c => Vector3.Distance(c.transform.position, new Vector3(x, y, 0))).First();

    static float Bottom => Cubes().Min(c => c.transform.position.y);

    // Makes the cubes from column x along row y show the tokens ("3 + 4"); returns the drag over them.
    static string Row(string tokens, int x = 2, float y = float.NaN)
    {
        // NaN stands for "no row given" and picks the lowest cube row; with the bottom at -1.95,
        // Row("2 + 3") returns "drag 2,-1.95 3,-1.95 4,-1.95".
        y = float.IsNaN(y) ? Bottom : y;
        string drag = "drag";
        foreach (string t in tokens.Split(' '))
        {
            CubeScript c = At(x, y);
            // TryParse writes straight into the cube's value, and sets 0 for an operator token.
            bool number = int.TryParse(t, out c.value);
            // A number is given typeMenu 4; an operator gets its index in "+-x÷", from 0 to 3.
            c.typeMenu = number ? 4 : "+-x÷".IndexOf(t);
            c.signal = number ? "" : t;
            drag += " " + x++ + "," + F(y);
        }
        return drag;
    }

    /// <summary>
    /// Reads the UI Text directly, for labels that are checked outside the screen text.
    /// </summary>
    static string Text(string name) => GamePlayer.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// activeInHierarchy is false when a parent canvas is off, even if the object itself is active.
    /// </summary>
    static bool Active(string name) => GamePlayer.Find(name).activeInHierarchy;

    [Fact]
    public void ChainCarriesResultToTargetAndRefills()
    {
        GamePlayer p = Level(13);
        string screen = p.Screen();
        Assert.Contains("movesText: 13", screen);
        Assert.Contains("resultTarget: 8", screen);
        Assert.Equal(25, Cubes().Length);
        // The drag is answered at once, and it costs one move: 13 becomes 12.
        Assert.Contains("accountText: 2 + 3 = 5", p.Run(Row("2 + 3")));
        Assert.Contains("movesText: 12", p.Screen());
        p.Wait(1.5f);
        Assert.Contains("resultText: 5", p.Screen());
        // Still 25 cubes after the chain, so the used cubes were refilled.
        Assert.Equal(25, Cubes().Length);
        p.Wait(5);
        // The target falls from 8 to 8 - 5 = 3 once the carried result arrives.
        Assert.Contains("resultTarget: 3", p.Screen());
        Assert.Equal(3, LevelManager.lm.resultTarget[0]);
    }

    [Fact]
    public void WinShowsStarsUnlocksNextLevelAndSaves()
    {
        GamePlayer p = TestKit.LoggedIn();
        // The thirteenth digit holds level 13's stars; a win with 3 stars raises it from 1 to 3.
        AccountTests.Patch(p, "{\"stars\":\"0000000000001\"}");
        Level(13, p);
        // 5 + 3 = 8 meets level 13's target in one move, keeping all three stars.
        p.Run(Row("5 + 3"));
        Assert.Contains("effect: WinGame", p.Run("wait 8"));
        Assert.True(Active("CanvasEndLevel") && Active("CanvasCongratulations"));
        Assert.Equal("13", Text("endLevelText"));
        p.Wait(5);
        Assert.Equal(3, Enumerable.Range(0, 3).Count(i => Active("starsImage" + i)));
        // Winning the highest reached level unlocks the next one (14) and saves it along with the
        // 10 gold earned.
        Assert.Equal(14, GameManager.gm.level);
        string saved = AccountTests.Saved();
        Assert.Contains("\"level\":14", saved);
        Assert.Contains("\"stars\":\"0000000000003\"", saved);
        Assert.Contains("\"gold\":10", saved);
        p.Run("send LevelManager NextLevel");
        Assert.Contains("beginLevelText: 14", p.Run("wait 0.5"));
        Assert.Equal(14, GameManager.gm.currentLevel);
    }

    [Fact]
    public void MovesRunOutLosingStarsToGameOverAndRetry()
    {
        GamePlayer p = Level(13);
        // A chain ending on an operator still costs a move, yet keeps all 25 cubes and records no
        // account.
        string drag = Row("2 + 3 +");
        for (int i = 0; i < 12; i++)
        {
            p.Run(drag);
            // Level 13 starts with 13 moves, and the drag at index i leaves 12 - i. Stars drop at
            // 8, 5 and 2 moves left, so i = 4 gives 2 stars, i = 7 gives 1 and i = 10 gives 0.
            Assert.Equal(i < 4 ? 3 : i < 7 ? 2 : i < 10 ? 1 : 0, LevelManager.lm.remainingStars);
        }
        Assert.Equal(25, Cubes().Length);
        Assert.Equal(0, CubesManager.cm.quantAccounts);
        Assert.Contains("movesText: 1", p.Screen());
        p.Run(Row("1 + 1"));
        // The last move plays out before game over, which shows only after the five-second wait.
        Assert.False(Active("CanvasGameOver"));
        p.Wait(5);
        Assert.True(Active("CanvasGameOver"));
        Assert.Equal("13", Text("gameOverLevelText"));
        p.Run("send LevelManager ReloadLevel");
        // ReloadLevel restarts level 13 with its full 13 moves.
        Assert.Contains("movesText: 13", p.Run("wait 0.5"));
    }

    [Fact]
    public void NewAccountIntroTimeLimitAndPause()
    {
        GamePlayer p = TestKit.LoggedIn();
        // No seed is set here, so the board is not fixed; only the overlay texts and the clock are
        // checked.
        GameManager.gm.currentLevel = 16;
        SceneManager.LoadScene(3);
        string screen = p.Run("wait 1");
        Assert.Contains("beginLevelText: 16", screen);
        Assert.Contains("beginTimeText: 60", screen);
        Assert.Contains("beginResultTargetText: 7", screen);
        // The new-account panel builds its equation in steps, "8" and then "8 + 7", before its
        // start button is enabled.
        Assert.Contains("newAccountText: 8", p.Run("wait 1.6"));
        Assert.Contains("newAccountText: 8 + 7", p.Run("wait 2"));
        Assert.True(GamePlayer.Find("startButton").GetComponent<Button>().interactable);
        // The clock holds at 60 while CanvasNewAccount is active; it starts only once the panel is
        // closed, and 3 s later reads 57.
        Assert.Contains("timeText: 60", p.Run("wait 2"));
        p.Run("send CanvasNewAccount SetActive false");
        Assert.Contains("timeText: 57", p.Run("wait 3"));
        p.Run("send LevelManager SetTimeScale 0");
        Assert.Contains("pauseLevelText: 16", p.Run("send CanvasPause SetActive true"));
        p.Wait(3);
        // With the time scale at 0 and the pause canvas up, canPlay is false and a drag makes no
        // account.
        Assert.False(CubesManager.cm.canPlay);
        Assert.DoesNotContain("accountText", p.Run(Row("1 + 1")));
        p.Run("send CanvasPause SetActive false");
        p.Run("send LevelManager SetTimeScale 1");
        Assert.Contains("timeText: 57", p.Screen());
        // From 57 s, 30.5 s leaves 26.5 s, which costs one star; 26 s more leaves 0.5 s with no
        // game over yet, and the next second ends the game.
        p.Wait(30.5f);
        Assert.Equal(2, LevelManager.lm.remainingStars);
        p.Wait(26);
        Assert.False(Active("CanvasGameOver"));
        p.Wait(1);
        Assert.True(Active("CanvasGameOver"));
    }

    [Fact]
    public void RefusalsAndSumLeftToRight()
    {
        GamePlayer p = Level(62);
        int moves = LevelManager.lm.moves;
        string screen = p.Run(Row("7 ÷ 2"));
        Assert.Contains("unlearnedText: A conta não está presente  na tabuada da divisão", screen);
        Assert.Contains("unlearnedAccountText: 7 ÷ 2", screen);
        // Within a chain, 7 ÷ 2 is accepted: left to right, 3 + 4 = 7, then 7 ÷ 2 = 3.
        Assert.Contains("accountText: 3 + 4 ÷ 2 = 3", p.Run(Row("3 + 4 ÷ 2")));
        p.Wait(0.5f);
        // Row 0.75 is chosen so this trailing-operator chain does not reuse the cubes just played
        // on the bottom row.
        p.Run(Row("3 + 4 +", y: 0.75f));
        Assert.Contains("accountText: 3 + 4 + = 0", p.Screen());
        p.Run(Row("5 +"));
        // Across these four drags, only two moves are spent and one account is counted; the cube
        // at column 4 still holding 4 shows that the chain ending on "+" removed nothing.
        Assert.Equal((moves - 2, 1), (LevelManager.lm.moves, CubesManager.cm.quantAccounts));
        Assert.Equal(4, At(4, 0.75f).value);
        Level(22, p);
        screen = p.Run(Row("3 - 5"));
        Assert.Contains("unlearnedText: Na tabuada de subtração o 1º operando deve ser maior que o 2º", screen);
        // A subtraction with the smaller number first is refused and shown with its operands
        // swapped.
        Assert.Contains("unlearnedAccountText: 5 - 3", screen);
        Assert.Contains("unlearnedText: Você ainda não aprendeu a conta", p.Run(Row("7 - 4")));
        Level(2, p);
        Assert.Contains("unlearnedAccountText: 3 + 4", p.Run(Row("3 + 4")));
        // After the refused 3 + 4 on level 2, moves read 12.
        Assert.Equal(12, LevelManager.lm.moves);
        // Level 13 has learned up to "7 + 6": the second + is checked against 8, not against 2.
        Level(13, p);
        Assert.Contains("unlearnedAccountText: 8 + 9", p.Run(Row("2 + 8 + 9")));
    }

    [Fact]
    public void TargetsExactNextAndOvershoot()
    {
        GamePlayer p = Level(18);
        // "2x" means two targets remain; the counter hides once only one is left.
        Assert.Contains("textNumberObjectives: 2x", p.Screen());
        p.Run(Row("4 + 6"));
        p.Wait(8);
        Assert.Contains("resultTarget: 13", p.Screen());
        Assert.False(Active("textNumberObjectives"));
        p.Run(Row("9 + 7"));
        p.Wait(9);
        Assert.Contains("resultTarget: 3", p.Screen());
        // 9 + 7 = 16 against a target of 13 overshoots by 3; this is stored as -3 and shown as 3
        // in bold italic.
        Assert.Equal(-3, LevelManager.lm.resultTarget[0]);
        Assert.Equal(FontStyle.BoldAndItalic, GamePlayer.Find("textResultTarget").GetComponent<Text>().fontStyle);
        // The wait's text is appended because resultTextRight shows only after the chain's result
        // travels.
        Assert.Contains("resultTextRight: 3", p.Run(Row("1 + 2")) + p.Run("wait 1.5"));
        // The end canvas is not up at once; it shows within the next five seconds.
        Assert.False(Active("CanvasEndLevel"));
        p.Wait(5);
        Assert.True(Active("CanvasEndLevel"));
    }

    [Fact]
    public void TwoTransfersAtOnceMoveTheMarkerAtItsOwnSpeed()
    {
        GamePlayer p = Level(13);
        Transform marker = GamePlayer.Find("positionTarget").transform;
        GameObject transfer = GamePlayer.Find("CreateCubeTransferLeft").GetComponent<CreateCubeTransferScript>().cubeTransfer;
        // Two transfers aimed at the same marker are started together; the marker should still
        // move at one transfer's pace, not twice it.
        for (int i = 0; i < 2; i++)
            UnityEngine.Object.Instantiate(transfer, marker.position, Quaternion.identity).GetComponent<CubeTransfer1Script>().Init(1, marker, 1);
        float x = marker.position.x;
        // At 2 units a second, 0.1 s gives 0.2; the range allows for frame steps, and a doubled
        // speed would give about 0.4.
        p.Wait(0.1f);
        // 2 units a second toward a goal 0.3 to the right.
        Assert.InRange(marker.position.x - x, 0.15f, 0.25f);
    }

    [Fact]
    public void ALevelWonOnItsLastMoveStopsItsClockWithoutGameOver()
    {
        GamePlayer p = Level(51);
        (LevelManager.lm.moves, LevelManager.lm.objectsToDestroy, LevelManager.lm.time) = (1, 1, 20);
        // StartLevel is called again so the overwritten moves, objectives and time take effect.
        LevelManager.lm.StartLevel();
        // Row -1.95 lies just above level 51's blocks on -2.85, so this chain meets the single
        // objective with the only move.
        p.Run(Row("1 + 1", y: -1.95f));
        float time = LevelManager.lm.time;
        p.Wait(3);
        Assert.True(Active("CanvasEndLevel"));
        Assert.False(Active("CanvasGameOver"));
        // The clock is the same after three seconds, so it stopped at the win.
        Assert.Equal(time, LevelManager.lm.time);
    }

    [Fact]
    public void ReshuffleWhenNoEquationIsLeft()
    {
        GamePlayer p = Level(13);
        p.Run(Row("1 + 1"));
        p.Wait(1.2f);
        foreach (CubeScript c in Cubes().Where(c => c.value > 0))
            c.value = 9;
        // Nines are counted after the change, which covers only cubes holding a value above zero.
        int nines = Cubes().Count(c => c.value == 9);
        Assert.Contains("shuffleText: Embaralhando", p.Run("wait 0.6"));
        p.Wait(3);
        Assert.Equal(25, Cubes().Length);
        // After the reshuffle, 25 cubes remain, and the number of nines falls by at least five but
        // does not reach zero.
        Assert.InRange(Cubes().Count(c => c.value == 9), 1, nines - 5);
        Assert.False(Active("canvasShuffle"));
    }

    [Fact]
    public void ReshuffleTriesBothOrdersAndRefusesWhatUpdateRefuses()
    {
        // Level 26 has learned up to "9 - 4": 7 - 3 is played, 8 - 6 is refused (6 is past 4).
        foreach (var (first, second, reshuffle) in new[] { (3, 7, false), (8, 6, true) })
        {
            // Each case reloads level 26 so the two cases do not share a board.
            GamePlayer p = Level(26);
            p.Run(Row("5 - 2"));
            p.Wait(1.5f);
            CubeScript[] cubes = Cubes();
            // Every cube becomes a minus operator, so the only numbers on the board are the two
            // set below.
            foreach (CubeScript c in cubes)
                (c.value, c.typeMenu, c.signal) = (0, 1, "-");
            // Two neighbours on a row, found in this order.
            var (a, b) = cubes.SelectMany((a, i) => cubes.Skip(i + 1).Select(b => (a, b))).First(x =>
                Math.Abs(Math.Abs(x.a.transform.position.x - x.b.transform.position.x) - 1) < 0.01f
                && Math.Abs(x.a.transform.position.y - x.b.transform.position.y) < 0.01f);
            (a.value, a.typeMenu, b.value, b.typeMenu) = (first, 4, second, 4);
            // 3 and 7 can be played as 7 - 3; 8 and 6 fail in both orders, so only that case
            // reshuffles.
            Assert.Equal(reshuffle, p.Run("wait 0.6").Contains("shuffleText"));
        }
    }

    [Fact]
    public void NumberDrawEqualToARunningTotalPicksTheNextNumber()
    {
        // Engine.Reset clears the scene so that the CubesManager built here has no Start-made
        // state.
        Engine.Reset();
        CubesManager cm = new GameObject("CubesManager").AddComponent<CubesManager>();
        // Running totals of the weights 50, 30, 20, as Start makes them.
        cm.listProbabilities = new System.Collections.Generic.List<int> { 50, 80, 100 };
        // The same seed is set twice so GetIndiceOfListNumber sees the exact draws recorded here,
        // one Random.Range(0, 100) per call. A draw of 50 is not below 50, so it picks index 1.
        UnityEngine.Random.InitState(5);
        int[] draws = Enumerable.Range(0, 1000).Select(_ => UnityEngine.Random.Range(0, 100)).ToArray();
        UnityEngine.Random.InitState(5);
        Assert.All(draws, d => Assert.Equal(d < 50 ? 0 : d < 80 ? 1 : 2, cm.GetIndiceOfListNumber()));
        // With totals {0, 100}, no draw from 0 to 99 is below 0, so index 1 is always picked.
        cm.listProbabilities = new System.Collections.Generic.List<int> { 0, 100 };
        Assert.All(draws, d => Assert.Equal(1, cm.GetIndiceOfListNumber()));
    }

    [Fact]
    public void DropsAndBlocksCountDownToTheLevelsEnd()
    {
        GamePlayer p = TestKit.LoggedIn();
        // The help-item count is set before loading, because the level reads it at start.
        GameManager.gm.quantHelpItens[2] = 4;
        Level(7, p);
        // Level 7 has a drop at 4,1.65, and two drops must reach the bottom.
        Assert.Contains("4,1.65 drop", p.Screen());
        Assert.Contains("dropText: 2", p.Screen());
        for (int i = 0; i < 4; i++)
        {
            p.Run("send CanvasGame DestroyCube");
            // Each tap destroys the bottom cube of column 4, letting the column (with the drop)
            // fall one row; four removals bring both drops down.
            p.Run("tap 4,-1.95");
            p.Wait(1);
        }
        p.Wait(1);
        Assert.Equal(2, LevelManager.lm.objectsDroped);
        Assert.Contains("dropText: 0", p.Screen());
        Assert.True(Active("CanvasEndLevel"));
        Level(51, p);
        string screen = p.Screen();
        Assert.Contains("destroyText: 3", screen);
        // Three blocks sit along the bottom row at columns 2 to 4.
        Assert.Contains("2,-2.85 block1  3,-2.85 block2  4,-2.85 block3", screen);
        p.Run(Row("1 + 1", y: -1.95f));
        screen = p.Run("wait 1");
        Assert.Contains("destroyText: 2", screen);
        // A chain on the row above takes one from each block label: column 2's block goes, so
        // destroyText falls from 3 to 2.
        Assert.Contains("3,-2.85 block1  4,-2.85 block2", screen);
    }

    [Fact]
    public void ABlockBesideTwoChainCubesCountsOnce()
    {
        GamePlayer p = Level(51);
        // Substring(4) drops the second "drag", joining the rows into one L-shaped chain: "drag
        // 1,-2.85 1,-1.95 2,-1.95". The block at column 2 touches both the first and the last
        // cube.
        p.Run(Row("1", 1, -2.85f) + Row("+ 1", 1, -1.95f).Substring(4));
        string screen = p.Run("wait 1");
        Assert.Contains("destroyText: 2", screen);
        // destroyText falls only from 3 to 2, so the shared block is counted once.
        Assert.DoesNotContain("block1", screen);
    }

    [Fact]
    public void AChainEndingOnAnIndestructibleCubeCarriesItsResult()
    {
        GamePlayer p = Level(23);
        // Starting at column 2 on row -0.15, this chain ends on the indestructible cube at column
        // 4.
        p.Run(Row("5 + 7", 2, -0.15f));
        Assert.Contains("resultTarget: 0", p.Run("wait 8"));
        Assert.True(Active("CanvasEndLevel"));
    }

    [Fact]
    public void IndestructibleDirectionAndEmptyCells()
    {
        GamePlayer p = Level(23);
        // The "*" after a value in the screen text marks an indestructible cube.
        Assert.Contains("4,-0.15 " + At(4, -0.15f).value + "*", p.Screen());
        p.Run(Row("1 + 2", 4, -0.15f));
        p.Wait(1);
        CubeScript kept = At(6, -0.15f);
        // A chain starting on the indestructible cube at column 4 leaves it at column 6, still
        // holding 1 and still tagged Indestructible.
        Assert.Equal((1, "Indestructible"), (kept.value, kept.transform.GetChild(1).tag));
        Level(9, p);
        GameObject[] checkers = GameObject.FindGameObjectsWithTag("Checker");
        // Level 9 has checkers at columns 3 and 5 of row -1.95.
        Assert.Equal(new[] { "3,-1.95", "5,-1.95" }, checkers.Select(c => F(c.transform.position.x) + "," + F(c.transform.position.y)));
        CubeScript left = At(2, -1.95f);
        foreach (CubeScript c in Cubes().Where(c => c.transform.position.x == 3))
            UnityEngine.Object.Destroy(c.gameObject);
        p.Wait(0.5f);
        // Once column 3 is emptied, the cube from column 2 slides right into its place.
        Assert.Equal(new Vector3(3, -1.95f, 0), left.transform.position);
        Level(25, p);
        Assert.Contains("4,-1.95 empty  5,-1.95", p.Screen());
        GameObject empty = GamePlayer.Find("emptyCube(Clone)");
        // The empty cell is a kinematic body with no children, so it does not fall and cubes rest
        // on it.
        Assert.Equal((RigidbodyType2D.Kinematic, 0), (empty.GetComponent<Rigidbody2D>().bodyType, empty.transform.childCount));
        // The cube above the empty cell stays one row up, at -1.05, instead of falling into it.
        Assert.Equal(-1.05f, At(4, -1).transform.position.y, 3);
    }

    [Fact]
    public void NextLevelGoesThroughTutorialsToTheEnd()
    {
        GamePlayer p = null;
        // Levels 50 and 74 lead to tutorial scenes and move currentLevel on by one; level 80 leads
        // to End and stays at 80.
        foreach (var (level, scene, next) in new[] { (50, "SceneHowToBrick", 51), (74, "SceneHowToPi", 75), (80, "End", 80) })
        {
            p = Level(level, p);
            p.Run("send LevelManager NextLevel");
            Assert.StartsWith("scene: " + scene, p.Run("wait 0.5"));
            Assert.Equal(next, GameManager.gm.currentLevel);
        }
    }

    [Fact]
    public void EachLevelPlaysTheNextMusicAndFadesIt()
    {
        GamePlayer p = Level(2);
        Assert.Contains("music: Theme1 volume 0.75", p.Screen());
        p.Run("send CanvasPause Stop");
        // Stopping fades Theme1 from 0.75 to 0.25 within 0.15 s, and it is gone by 0.45 s.
        Assert.Contains("music: Theme1 volume 0.25", p.Run("wait 0.15"));
        Assert.DoesNotContain("Theme1", p.Run("wait 0.3"));
        // After the fade, the source's volume is set back to 0.75 for its next use.
        Assert.Equal(0.75f, AudioManager.am.musics[1].volume);
        p.Run("send LevelManager ReloadLevel");
        // Reloading the level moves on to the next theme, Theme2.
        Assert.Contains("music: Theme2 volume 0.75", p.Run("wait 0.5"));
    }

    [Fact]
    public void HelpItemsAddMovesSwapAndDestroyCubesAndAreSaved()
    {
        GamePlayer p = TestKit.LoggedIn();
        // One of each help item is patched into the save, and the restart below loads them.
        AccountTests.Patch(p, "{\"moreFiveMoves\":1,\"changeCubePosition\":1,\"destroyCube\":1}");
        p = Level(13, TestKit.Start(keepSave: true));
        Assert.Contains("moreMovesQuantText: 1", p.Screen());
        string screen = p.Run("send CanvasGame AddMoves 5");
        // The help item adds 5 to level 13's 13 moves, giving 18, and uses up the only one.
        Assert.Contains("movesText: 18", screen);
        Assert.Contains("moreMovesQuantText: 0", screen);
        CubeScript a = At(2, -1.95f), b = At(3, -1.95f), c = At(4, -1.95f);
        var (va, vb) = (a.value, b.value);
        p.Run("send CanvasGame ChangeCubePosition");
        p.Run("tap 2,-1.95");
        p.Run("tap 3,-1.95");
        // ChangeCubePosition then two taps swaps the values of the two cubes tapped.
        Assert.Equal((vb, va), (a.value, b.value));
        p.Run("send CanvasGame DestroyCube");
        p.Run("tap 4,-1.95");
        // The == goes through UnityEngine.Object's equality, which counts a destroyed object as
        // null; a plain reference check would not.
        Assert.True(c == null);
        p.Wait(0.1f);
        // The short wait lets all three spent items reach the save, each now at 0.
        Assert.Contains("\"moreFiveMoves\":0,\"changeCubePosition\":0,\"destroyCube\":0", AccountTests.Saved());
    }

    [Fact]
    public void SkinChangeReskinsTheBoardKeepingValues()
    {
        GamePlayer p = Level(13);
        // x * 10 + y gives each cube a distinct key, since y stays within a span under 10; for
        // example, 2,-1.95 gives 18.05.
        string board = string.Join(" ", Cubes().OrderBy(c => c.transform.position.x * 10 + c.transform.position.y).Select(c => c.value + c.signal));
        p.Run("send CanvasSettings Init");
        p.Run("send CanvasSettings ChangeSkin 2");
        p.Wait(0.5f);
        Assert.Equal(board, string.Join(" ", Cubes().OrderBy(c => c.transform.position.x * 10 + c.transform.position.y).Select(c => c.value + c.signal)));
        // Number cubes (typeMenu 4) and typeMenu 0 or 1 take the new skin's SunSkinScript, while
        // the values stay the same.
        Assert.All(Cubes().Where(c => c.typeMenu == 4 || c.typeMenu < 2), c => Assert.NotNull(c.GetComponent<SunSkinScript>()));
        Assert.Contains("accountText: 2 + 3 = 5", p.Run(Row("2 + 3")));
    }

    [Fact]
    public void EditorPanelShowsTheBoardsCellsAndTheirTypes()
    {
        GamePlayer p = null;
        foreach (int level in new[] { 23, 41 })
        {
            p = Level(level, p);
            p.Run("send CanvasEditor SetActive true");
            // OnValidate prints one line per editor row, starting with "editor"; the other lines
            // are dropped.
            string[] rows = p.Run("send CubesManager OnValidate").Split('\n').Where(l => l.StartsWith("editor")).ToArray();
            // Level 23 uses a 5 by 5 editor grid and level 41 a 7 by 7 one, with every cell "none"
            // until filled.
            int d = level < 41 ? 5 : 7;
            Assert.Equal(d, rows.Length);
            Assert.All(rows, r => Assert.Equal("editor" + string.Concat(Enumerable.Repeat("  none", d)), r));
        }
        Level(23, p);
        p.Run("send CanvasEditor SetActive true");
        p.Run("send CubesManager OnValidate");
        // Validating cubesEditor12 fills the third cell of one row with type9.
        Assert.Contains("editor  none  none  type9  none  none", p.Run("send cubesEditor12 OnValidate"));
    }

    // A logged-in player in that tutorial, its begin overlay gone.
    static GamePlayer HowTo(string scene, GamePlayer p = null)
    {
        // Unlike Level, this sets no level and no seed; the tutorial scene supplies its own board.
        p ??= TestKit.LoggedIn();
        SceneManager.LoadScene(scene);
        p.Wait(3);
        return p;
    }

    [Fact]
    public void TutorialsShowTheirHelpersAndLeadToTheirLevels()
    {
        GamePlayer p = TestKit.LoggedIn();
        SceneManager.LoadScene("SceneHowTo");
        string screen = p.Run("wait 1");
        Assert.Contains("howToTitle: Como jogar", screen);
        Assert.Contains("howToText: Arraste sobre número, sinal e número", screen);
        Assert.Contains("howToMoves: Cada conta gasta uma jogada", screen);
        // The tutorial's guide line has three points, one per cube in the "number, sign, number"
        // drag.
        Assert.Equal(3, GamePlayer.Find("howToLine").GetComponent<LineRenderer>().positionCount);
        p.Wait(2);
        screen = p.Run(Row("3 + 3")) + p.Run("wait 0.1");
        // Once an equation is played, the help title and text leave the screen.
        Assert.DoesNotContain("howToText", screen);
        Assert.DoesNotContain("howToTitle", screen);
        p.Wait(10);
        // After the tutorial ends, it leads to SceneHowToDirections, which opens without the usual
        // begin overlay.
        Assert.StartsWith("scene: SceneHowToDirections", p.Run("wait 3"));
        Assert.Contains("directionsText: Um cubo com seta", p.Screen());
        Assert.DoesNotContain("beginLevelText", p.Screen());
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Checker").Length);
        // The chain starts at column 3 on row -1.05, the row beside the two checkers.
        p.Run(Row("4 + 4", 3, -1.05f));
        p.Wait(10);
        Assert.Contains("directionsCongratulations: Muito bem!", p.Screen());
        p.Wait(3);
        // Finishing the directions tutorial opens level 1 in the Game scene with one Theme track
        // playing.
        Assert.Equal(("Game", 1), (SceneManager.GetActiveScene().name, GameManager.gm.currentLevel));
        Assert.Single(AudioManager.am.musics, m => m.isPlaying && m.name.StartsWith("Theme"));
        HowTo("SceneHowToBrick", p);
        Assert.Contains("brickText: Contas ao lado de um tijolo tiram uma camada", p.Screen());
        for (int i = 0; i < 3; i++)
        {
            // Three 1 + 1 chains next to the brick finish the brick tutorial, which then opens
            // level 51.
            p.Run(Row("1 + 1", 3, -1.05f));
            p.Wait(1);
        }
        p.Wait(4);
        Assert.Equal(("Game", 51), (SceneManager.GetActiveScene().name, GameManager.gm.currentLevel));
    }

    [Fact]
    public void GaugeFillsWithTheResult()
    {
        GamePlayer p = HowTo("SceneHowToPi");
        string screen = p.Screen();
        Assert.Contains("inventorNameText: Leonardo Fibonacci", screen);
        Assert.Contains("resultTarget: 6", screen);
        // Play is blocked while the inventor panel is showing; hiding it allows drags.
        Assert.False(CubesManager.cm.canPlay);
        p.Run("send CanvasInfoInventor SetActive false");
        Assert.Contains("accountText: 8 ÷ 2 = 4", p.Run(Row("8 ÷ 2")));
        p.Wait(5);
        // 8 ÷ 2 = 4 lowers the target from 6 to 2, and the gauge's liquid width grows to 41.6.
        Assert.Contains("resultTarget: 2", p.Screen());
        Assert.Equal(41.6f, GamePlayer.Find("vaccineLiquid").GetComponent<RectTransform>().sizeDelta.x, 2);
        // 1 + 1 = 2 meets the rest of the target, and the tutorial then opens level 75.
        p.Run(Row("1 + 1"));
        p.Wait(8);
        Assert.Equal(("Game", 75), (SceneManager.GetActiveScene().name, GameManager.gm.currentLevel));
    }
}
