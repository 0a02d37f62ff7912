/*
 * Builds a square grid of number and sign cubes when a level starts and lets the player drag
 * across neighbouring cubes to form a left-to-right calculation, which is scored when the button
 * is released. Start reads the level settings, fills accountsAllowed from
 * LevelManager.lm.newAccount, turns the number weights into running totals and creates one cell
 * per child of the editor panel. While the button is held, Update grows or shrinks the chain in
 * objects and checks each new operand pair against the learned limits. On release it computes the
 * result, passes the chain's cubes to AddResultTarget with cubeDestiny, and restarts HasAccount.
 * HasAccount looks for any sign cube with a valid pair of neighbouring numbers and, if there is
 * none, swaps every second cube.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CubesManager : MonoBehaviour
{
    /// <summary>
    /// Values a number cube can show; GetIndiceOfListNumber picks an index into this list.
    /// </summary>
    public List<int> listNumber = new List<int>();
    /// <summary>
    /// Holds indexes into blockSigns, not signs. A random entry chooses the sign prefab, so listing
    /// an index twice makes that sign more likely.
    /// </summary>
    public List<int> listSign = new List<int>();
    /// <summary>
    /// One weight per listNumber entry. Start replaces the weights in place with running totals, so
    /// afterwards the last entry is the sum that the default draw limit of 100 expects.
    /// </summary>
    public List<int> listProbabilities = new List<int>();

    private List<ProbabilityNumbers> listProb = new List<ProbabilityNumbers>();
    /// <summary>
    /// One marker per chain slot, placed on each chosen cube. Needs at least limitCubesAccount + 1
    /// entries, because Update reads lrPoints[index] when index equals limitCubesAccount.
    /// </summary>
    public List<GameObject> lrPoints = new List<GameObject>();
    /// <summary>
    /// Chosen cubes in selection order. Selection alternates and starts with a number, so even
    /// positions hold numbers and odd positions hold signs.
    /// </summary>
    private List<GameObject> objects = new List<GameObject>();

    // Parametros do Level
    public int dimension;
    /// <summary>
    /// A cell becomes a number when a draw from 1 to 9 is at most this value, and a sign otherwise.
    /// A value of 9 or more gives only numbers; 0 gives only signs.
    /// </summary>
    public int probabilityNumbers;
    /// <summary>
    /// Only entry 0 is used, as the prefab for every number cube.
    /// </summary>
    public GameObject[] blockNumbers;
    public GameObject[] blockSigns;
    public LineRenderer lr;
    public LineRenderer lrPointer;
    public Material normalMat;
    public Material errorMat;

    private RaycastHit2D hit;
    /// <summary>
    /// Count of cubes in the current chain, which is also the next free slot in lr and lrPoints. 0
    /// means no chain is being built.
    /// </summary>
    private int index;
    private GameObject lastCube;
    private GameObject lastCubeVerify;
    /// <summary>
    /// Whether the next cube added must be a number cube. It flips on each add and each backtrack.
    /// </summary>
    private bool isNumber;
    private double distanceX;
    private double distanceY;
    private float dist;
    private GameObject cube;
    /// <summary>
    /// Position of the latest chain cube, moved to z -0.5 so line points sit in front of the cubes.
    /// It is read again on release to place the result text.
    /// </summary>
    private Vector3 point;

    public int limitCubesAccount;
    public Text accountText;
    public Canvas accountCanvas;

    public Transform cubesEditorPanel;
    public QuantCubesScript[] qCubes;
    public Transform baseLevel;
    /// <summary>
    /// Number cells created by Start minus sign cells created, then lowered by one on each release
    /// of a chain of three or more cubes. diffBase is the expected value of the same count.
    /// </summary>
    public int diff;
    public int diffBase;

    /// <summary>
    /// Indexed [first value - 1, second value - 1] for values 1 to 10. True marks a pair the player
    /// may combine with signs other than - and ÷.
    /// </summary>
    private bool[,] accountsAllowed;
    public LevelEditorScript les;
    public Transform cubeDestiny;
    public int sum;
    /// <summary>
    /// Count of chains that ended on a number and were evaluated.
    /// </summary>
    public int quantAccounts;

    public LevelsDataScript levelsData;
    public int currentLevel;
    public bool canPlay;

    /// <summary>
    /// Set only on - and ÷ levels. table bounds the second operand and higherNumber bounds the
    /// first.
    /// </summary>
    public int table;
    public int higherNumber;
    public bool widescreen;

    /// <summary>
    /// Handle to the pending HasAccount. Update stops the old one before starting a new one, so at
    /// most one check waits.
    /// </summary>
    public Coroutine hasAccountCoroutine;

    public GameObject canvasShuffle;

    public GameObject[] specials;

    /// <summary>
    /// Set in Start. If several instances exist, the one whose Start ran last is held here.
    /// </summary>
    public static CubesManager cm;

    /// <summary>
    /// Child 0 holds the Image that AlertUnlearnedAccount pulses; child 1 holds two Text children,
    /// for the message and for the calculation.
    /// </summary>
    public Canvas unlearnedAccountCanvas;
    /// <summary>
    /// Non-null while the pulse runs. Update's branch for hovering a selected cube stops it and
    /// clears it.
    /// </summary>
    public Coroutine hasUnlearnedAccountCoroutine;

    void Start()
    { 
        // Without levelsData, the values set in the inspector are used as they are.
        if (levelsData != null)
        {
            int level = GameManager.gm.currentLevel;
            this.dimension = this.levelsData.GetLevel(level).cubesMan.dimension;
            this.probabilityNumbers = this.levelsData.GetLevel(level).cubesMan.probalityNumbers;
            this.blockNumbers = this.levelsData.GetLevel(level).cubesMan.blockNumbers;
            this.blockSigns = this.levelsData.GetLevel(level).cubesMan.blockSigns;
            this.listNumber = this.levelsData.GetLevel(level).cubesMan.listNumber;
            this.listSign = this.levelsData.GetLevel(level).cubesMan.listSign;
            this.listProbabilities = this.levelsData.GetLevel(level).cubesMan.listProbabilities;
            this.limitCubesAccount = this.levelsData.GetLevel(level).cubesMan.limitCubesAccount;
        }

        // Runs before cm is set, with isBeginning true. It only swaps prefabs and the transfer
        // panel looks, since no cube exists yet to rebuild.
        ChangeSkin(true);

        cm = this;

        accountsAllowed = new bool[10, 10];
        for (int x = 0; x < 10; x++)
        {
            for (int y = 0; y < 10; y++)
            {
                accountsAllowed[x, y] = false;
            }
        }

        int a, b;
        // newAccount is read as three space-separated tokens: first operand, sign, second operand.
        // For - and ÷ the whole grid opens only when listSign has two or more entries, and the
        // operands become limits instead. For example, "12 - 3" gives table 3 and higherNumber 12.
        if (LevelManager.lm.newAccount.IndexOf('-') != -1 || LevelManager.lm.newAccount.IndexOf('÷') != -1)
        {
            a = Convert.ToInt32(LevelManager.lm.newAccount.Split(' ')[2]);
            b = Convert.ToInt32(LevelManager.lm.newAccount.Split(' ')[0]);
            this.table = a;
            this.higherNumber = b;
            if (listSign.Count >= 2)
            {
                for (int x = 0; x < 10; x++)
                {
                    for (int y = 0; y < 10; y++)
                    {
                        accountsAllowed[x, y] = true;
                    }
                }
            }
        }
        else
        {
            // Other signs open every pair that involves a value below a, plus a paired with values
            // up to b, in both orders. For "3 + 4", values 1 and 2 pair with all of 1 to 10, and 3
            // pairs with 1 to 4.
            a = Convert.ToInt32(LevelManager.lm.newAccount.Split(' ')[0]);
            b = Convert.ToInt32(LevelManager.lm.newAccount.Split(' ')[2]);
            for (int x = 0; x < a - 1; x++)
            {
                for (int y = 0; y < 10; y++)
                {
                    accountsAllowed[x, y] = true;
                    accountsAllowed[y, x] = true;
                }
            }

            for (int y = 0; y < b; y++)
            {
                accountsAllowed[a - 1, y] = true;
                accountsAllowed[y, a - 1] = true;
            }
        }

        // Running totals for GetIndiceOfListNumber: weights 50, 30, 20 become 50, 80, 100.
        for (int i = 1; i < this.listProbabilities.Count; i++)
        {
            this.listProbabilities[i] += this.listProbabilities[i - 1];
        }

        // dimension / 2 is integer division. With dimension 5 it gives 2, so baseLevel sits at y
        // -2.9 and the qCubes row below sits at y 1.38.
        baseLevel.position = new Vector3(4, -1.1f + -0.9f*(dimension / 2), 0);
        
        for (int i = 0; i < 9; i++)
        {
            // The loop places exactly nine entries, one per column x = 0 to 8, so qCubes needs at
            // least nine.
            qCubes[i].gameObject.transform.position = new Vector3(i, ((0.9f) * (this.dimension / 2)) - 0.42f, 0);
        }

        int numberOfCubes = dimension * dimension;
        // Expected numbers minus expected signs at a one-in-ten scale, truncated toward zero. 25
        // cells with probabilityNumbers 6 give 15 - 10 = 5.
        diffBase = (int)((numberOfCubes * 0.1f * probabilityNumbers) - (numberOfCubes * (1 - (0.1f * probabilityNumbers))));

        int length = this.dimension;
        // Centres the grid in columns 0 to 8. With dimension 5, limitX is 2, the columns run 2 to
        // 6, and the rows run y = 3, 2, 1, 0, -1.
        int limitX = (9 - length) / 2;
        int k = 0;
        int j = 0;
        this.diff = 0;

        for (float i = (length - (dimension / 2)); i > 0 - (dimension / 2); i--)
        {
            j = limitX;
            for (; j < limitX + length; j++)
            {
                GameObject newCube;

                // k walks the editor panel's children row by row from the top, so the panel needs
                // at least dimension × dimension children in that order.
                int t = cubesEditorPanel.GetChild(k).GetComponent<CubeEditorScript>().type;

                // Types 2 and 5 to 8 put only specials[t] in the cell, with no cube. k still
                // advances, so the next cell reads the next panel child.
                if (t == 2|| (t >= 5 && t <= 8))
                {
                    Instantiate(specials[t], new Vector3(j, i, 0), transform.rotation);

                    // Each type 8 cell lowers LevelManager.lm.objectsToDrop by one.
                    if(t == 8)
                        LevelManager.lm.objectsToDrop--;

                    k++;
                    continue;
                }

                // Random.Range with int arguments excludes the upper bound, so this draw runs from
                // 1 to 9.
                if (UnityEngine.Random.Range(1, 10) <= this.probabilityNumbers)
                {
                    int indiceNumber = GetIndiceOfListNumber();

                    newCube = Instantiate(this.blockNumbers[0], new Vector3(j, i, 0), transform.rotation);
                    newCube.GetComponent<CubeScript>().value = this.listNumber[indiceNumber];
                    newCube.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = this.listNumber[indiceNumber].ToString();
                    this.diff += 1;
                }
                else
                {
                    // A random entry of listSign is used as the index into blockSigns.
                    int indiceSigns = this.listSign[UnityEngine.Random.Range(0, this.listSign.Count)];

                    newCube = Instantiate(this.blockSigns[indiceSigns], new Vector3(j, i, 0), transform.rotation);
                    this.diff -= 1;
                }

                // Types 3 and 4 are stored in the cube's code. Type 9 needs a number cube, so a
                // sign drawn here is replaced by a fresh number. Then specials[9] is parented to
                // the cube, which is the child that the release step later checks by tag.
                if (t == 3 || t == 4)
                    newCube.GetComponent<CubeScript>().code = t;
                else if (t == 9)
                {
                    if (newCube.GetComponent<CubeScript>().value == 0)
                    {
                        Destroy(newCube);

                        int indiceNumber = GetIndiceOfListNumber();

                        newCube = Instantiate(this.blockNumbers[0], new Vector3(j, i, 0), transform.rotation);
                        newCube.GetComponent<CubeScript>().value = this.listNumber[indiceNumber];
                        newCube.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = this.listNumber[indiceNumber].ToString();
                    }


                    GameObject obj = Instantiate(specials[t], new Vector3(j, i, 0), transform.rotation);
                    obj.transform.SetParent(newCube.transform);
                }

                k++;
            }
        }

        // The editor panel's parent is hidden only after every cell has read its type.
        this.cubesEditorPanel.parent.gameObject.SetActive(false);
        this.lastCube = null;
        this.lr.positionCount = 0;
        this.index = 0;
        this.lrPointer.positionCount = 0;
        this.isNumber = true;
        this.canPlay = true;
        this.hasAccountCoroutine = null;
        hasUnlearnedAccountCoroutine = null;

        // widescreen picks a closer camera: size 5 at (0, -0.5) instead of size 8 at (4, -1.8).
        if (this.widescreen)
        {
            Camera.main.transform.position = new Vector3(0, -0.5f, -10);
            Camera.main.orthographicSize = 5;
        }
        else
        {
            Camera.main.transform.position = new Vector3(4, -1.8f, -10);
            Camera.main.orthographicSize = 8;
        }
    }

    /// <summary>
    /// Picks an index into listNumber by comparing one random draw with the running totals from
    /// Start. The default limit of 100 assumes the weights add up to 100. With totals 50, 80, 100,
    /// a draw of 0..49 gives 0, 50..79 gives 1, and 80..99 gives 2.
    /// </summary>
    public int GetIndiceOfListNumber(int limit = 100)
    {
        int random = UnityEngine.Random.Range(0, limit);

        // Walks from the second-to-last total down, so the first total the draw reaches picks the
        // entry after it. The last total is never compared. An empty or single-entry list always
        // returns 0.
        for (int i = this.listProbabilities.Count - 2; i >= 0; i--)
        {
            if (random >= this.listProbabilities[i])
            {
                return i+1;
            }
        }

        return 0;
    }

    void Update()
    {
        // Input is ignored once LevelManager.lm.moves reaches 0.
        if (LevelManager.lm.moves > 0)
        {    
            if (Input.GetMouseButton(0))
            {
                // A raycast with a zero direction tests only what lies under the cursor point.
                hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 5f);
                if (this.canPlay && hit.collider != null && hit.collider.gameObject.CompareTag("Cube"))
                {
                    // An unselected cube may extend the chain. A selected cube goes to the else
                    // branch, which clears errors and handles backtracking.
                    if (!hit.collider.gameObject.GetComponent<CubeScript>().GetSelected())
                    {
                        if (this.index < this.limitCubesAccount)
                        {
                            // First cube: cancel any pending hide of the last result, show an
                            // empty canvas, and set dist to 0.9 so the first cube always passes
                            // the distance test.
                            if (index == 0)
                            {
                                CancelInvoke("HideAccountCanvas");

                                accountCanvas.gameObject.SetActive(true);
                                accountCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 12);
                                accountText.text = "";
                                this.lastCube = hit.collider.gameObject;
                                this.isNumber = true;
                                dist = 0.9f;
                            }
                            else
                            {
                                // Later cubes: measure from the last cube's centre to the cursor
                                // point, and stretch the pointer line to the cursor.
                                dist = Vector3.Distance(this.lastCube.transform.position, hit.point);
                                this.lrPointer.positionCount = 2;
                                this.lrPointer.SetPosition(1, new Vector3(hit.point.x, hit.point.y, -0.5f));
                            }

                            // Cells are one unit apart, so this band holds the adjacent cells'
                            // centres (1.0) but not the diagonal centres (about 1.41). The test
                            // uses the cursor point, not the hovered cube's centre.
                            if (dist > 0.75f && dist < 1.3f)
                            {

                                // Enforces alternation: the method returns without adding when the
                                // hovered cube's kind does not match isNumber.
                                if (isNumber && hit.collider.gameObject.GetComponent<CubeScript>().typeMenu != (int)CubeScript.types.numero)
                                {
                                    return;
                                }
                                else if (!isNumber && hit.collider.gameObject.GetComponent<CubeScript>().typeMenu == (int)CubeScript.types.numero)
                                {
                                    return;
                                }

                                // An even index of 2 or more means the hovered number closes a
                                // pair: objects[Count - 1] is the sign and objects[Count - 2] is
                                // the first operand.
                                if (this.index >= 2 && this.index % 2 == 0)
                                {
                                    if (objects[objects.Count - 1].GetComponent<CubeScript>().signal.Equals("-"))
                                    {
                                        // For -, the new operand may not exceed the first, the
                                        // difference and the second operand must be at most 10,
                                        // and the learned limits apply. With table 3 and
                                        // higherNumber 12, 9 - 2 passes and 9 - 5 fails the last
                                        // test.
                                        if (hit.collider.gameObject.GetComponent<CubeScript>().value > objects[objects.Count - 2].GetComponent<CubeScript>().value)
                                        {
                                            ShowErrorMessage("Na tabuada de subtração\no 1º operando deve ser maior que o 2º", hit.collider.gameObject.GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString());

                                            return;
                                        }
                                        else if ((objects[objects.Count - 2].GetComponent<CubeScript>().value - hit.collider.gameObject.GetComponent<CubeScript>().value) > 10 || hit.collider.gameObject.GetComponent<CubeScript>().value > 10)
                                        {
                                            ShowErrorMessage("A conta não está presente\n na tabuada de subtração", objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + hit.collider.gameObject.GetComponent<CubeScript>().value.ToString());

                                            return;
                                        }
                                        else if (hit.collider.gameObject.GetComponent<CubeScript>().value > this.table || objects[objects.Count - 2].GetComponent<CubeScript>().value > this.higherNumber)
                                        {
                                            ShowErrorMessage("Você ainda não aprendeu a conta", objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + hit.collider.gameObject.GetComponent<CubeScript>().value.ToString());

                                            return;
                                        }
                                    }
                                    else if (objects[objects.Count - 1].GetComponent<CubeScript>().signal.Equals("÷"))
                                    {
                                        // For ÷, the same ordering and limits apply, and the first
                                        // operand must also be a multiple of the second with a
                                        // quotient of at most 10. With table 3 and higherNumber
                                        // 12, 12 ÷ 3 passes and 12 ÷ 5 fails on the remainder.
                                        if (hit.collider.gameObject.GetComponent<CubeScript>().value > objects[objects.Count - 2].GetComponent<CubeScript>().value)
                                        {
                                            ShowErrorMessage("Na tabuada da divisão\no 1º operando deve ser maior que o 2º", hit.collider.gameObject.GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString());

                                            return;
                                        }
                                        else if ((objects[objects.Count - 2].GetComponent<CubeScript>().value / hit.collider.gameObject.GetComponent<CubeScript>().value) > 10 || (objects[objects.Count - 2].GetComponent<CubeScript>().value % hit.collider.gameObject.GetComponent<CubeScript>().value != 0) || hit.collider.gameObject.GetComponent<CubeScript>().value > 10)
                                        {
                                            ShowErrorMessage("A conta não está presente\n na tabuada da divisão", objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + hit.collider.gameObject.GetComponent<CubeScript>().value.ToString());

                                            return;
                                        }
                                        else if (hit.collider.gameObject.GetComponent<CubeScript>().value > this.table || objects[objects.Count - 2].GetComponent<CubeScript>().value > this.higherNumber)
                                        {
                                            ShowErrorMessage("Você ainda não aprendeu a conta", objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + hit.collider.gameObject.GetComponent<CubeScript>().value.ToString());

                                            return;
                                        }
                                    }
                                    else if(!accountsAllowed[objects[objects.Count - 2].GetComponent<CubeScript>().value - 1, hit.collider.gameObject.GetComponent<CubeScript>().value - 1] || !accountsAllowed[hit.collider.gameObject.GetComponent<CubeScript>().value - 1, objects[objects.Count - 2].GetComponent<CubeScript>().value - 1])
                                    {
                                        // Other signs look up the pair in both orders. This shows
                                        // the same red state as ShowErrorMessage, with a fixed
                                        // message.
                                        lr.material = errorMat;
                                        lrPointer.material = errorMat;
                                        unlearnedAccountCanvas.gameObject.SetActive(true);
                                        unlearnedAccountCanvas.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Você ainda não aprendeu a conta";
                                        unlearnedAccountCanvas.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = objects[objects.Count - 2].GetComponent<CubeScript>().value.ToString() + " " + objects[objects.Count - 1].GetComponent<CubeScript>().signal + " " + hit.collider.gameObject.GetComponent<CubeScript>().value.ToString();
                                        if (hasUnlearnedAccountCoroutine == null)
                                        {
                                            hasUnlearnedAccountCoroutine = StartCoroutine(AlertUnlearnedAccount());
                                        }

                                        return;
                                    }
                                }

                                // The pitch rises by 0.1 per cube added, drops by 0.1 on
                                // backtrack, and returns to 1 on release.
                                AudioManager.am.PlayEffect(Effects.SelectionCube);

                                AudioManager.am.effects[(int)Effects.SelectionCube].pitch += 0.1f;

                                this.isNumber = !this.isNumber;

                                lr.positionCount = this.index + 1;
                                cube = hit.collider.gameObject;

                                point = cube.transform.position + new Vector3(0, 0, -0.5f);

                                // The marker and the line point for this slot share the same
                                // shifted point.
                                lrPoints[index].transform.position = point;
                                lrPoints[index].SetActive(true);
                                lr.SetPosition(this.index, point);
                                index++;
                                objects.Add(cube);
                                this.lastCube = cube;
                                this.lastCube.GetComponent<CubeScript>().SetSelected(true);
                                // The pointer restarts at the new cube with a single point; a
                                // later frame over another cube adds the cursor end.
                                lrPointer.positionCount = 1;
                                lrPointer.SetPosition(0, point);

                                // After the flip, !isNumber means the cube just added was a
                                // number, so its value is appended; otherwise its sign text is
                                // appended.
                                if (!isNumber)
                                {
                                    accountText.text += " " + lastCube.GetComponent<CubeScript>().value.ToString();
                                }
                                else
                                {
                                    accountText.text += " " + lastCube.GetComponent<CubeScript>().signal;
                                }

                                // Every token is added with a leading space. For the first cube
                                // that space is cut, so the text reads "7 + 2".
                                if(index == 1)
                                {
                                    accountText.text = accountText.text.Substring(1);
                                }

                                // Width is 6 per character plus one spare character, and the
                                // canvas floats 1.75 above the newest cube.
                                accountCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2((accountText.text.Length+1)*6, 12);
                                accountCanvas.transform.position = point + new Vector3(0, 1.75f, 0);
                            }
                        }
                    }
                    else
                    {
                        // Hovering any selected cube resets the red lines and stops the pulse;
                        // this is how an error state clears.
                        this.lr.material = normalMat;
                        this.lrPointer.material = normalMat;
                        unlearnedAccountCanvas.gameObject.SetActive(false);
                        if (hasUnlearnedAccountCoroutine != null)
                        {
                            StopCoroutine(hasUnlearnedAccountCoroutine);
                            hasUnlearnedAccountCoroutine = null;
                        }

                        // Hides the marker one slot past the chain. After a backtrack that is the
                        // removed cube's marker, cleared on the next frame the cursor stays on a
                        // selected cube.
                        lrPoints[index].SetActive(false);

                        if (this.index < this.limitCubesAccount)
                        {
                            this.lrPointer.positionCount = 2;
                            this.lrPointer.SetPosition(1, new Vector3(hit.point.x, hit.point.y, -0.5f));
                        }
                    
                        // Moving back onto the cube before the last removes the last one, and
                        // index > 1 keeps the first cube. For example, with chain 7, +, 2 (index
                        // 3), hovering + drops the 2, leaving index 2 and the text "7 +".
                        if (this.index > 1 && hit.collider.gameObject.GetInstanceID() == objects[index - 2].GetInstanceID())
                        {
                            
                            AudioManager.am.effects[(int)Effects.SelectionCube].pitch -= 0.1f;

                            this.isNumber = !this.isNumber;
                            this.index--;
                            this.lr.positionCount = this.index;
                            
                            lrPointer.positionCount = 2;
                            lrPointer.SetPosition(0, objects[index - 1].transform.position);
                            lrPointer.SetPosition(1, new Vector3(hit.point.x, hit.point.y, -0.5f));
                            
                            lastCube = objects[index - 1];
                            objects[index].GetComponent<CubeScript>().SetSelected(false);
                            objects.RemoveAt(index);

                            // Cutting at the last space drops exactly one token, because tokens
                            // are joined by single spaces.
                            accountText.text = accountText.text.Substring(0, accountText.text.LastIndexOf(' '));

                            cube = hit.collider.gameObject;

                            point = cube.transform.position + new Vector3(0, 0, -0.5f);

                            accountCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2((accountText.text.Length + 1) * 6, 12);
                            // The canvas follows the hovered cube, which is now the last cube in
                            // the chain.
                            accountCanvas.transform.position = point + new Vector3(0, 1.75f, 0);
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                AudioManager.am.effects[(int)Effects.SelectionCube].pitch = 1f;

                // Hides only the markers that have line points; the extra marker was already
                // handled by the hover branch.
                for (int i = 0; i < lr.positionCount; i++)
                    lrPoints[i].SetActive(false);

                // Fewer than three cubes cannot form number, sign, number, so the chain is dropped
                // without using a move.
                if (index < 3)
                {
                    this.lr.positionCount = 0;
                    this.index = 0;
                    this.lrPointer.positionCount = 0;
                    foreach (GameObject cube in objects)
                    {
                        cube.GetComponent<CubeScript>().SetSelected(false);
                    }
                    this.objects.Clear();
                    this.accountCanvas.gameObject.SetActive(false);
                    accountText.text = "";

                    return;
                }

                this.sum = 0;

                int lastTypeMenu = 0;
                lastCube.GetComponent<CubeScript>().SetLastCube(true);
                // Only chains that end on a number are computed. A cube with value 0 counts as a
                // sign, and its typeMenu picks the operation for the next number: 0 adds, 1
                // subtracts, 2 multiplies, 3 divides with truncation. There is no precedence; for
                // example, 7, sign 1, 2, sign 2, 3 gives 7, then 5, then 15.
                if (lastCube.GetComponent<CubeScript>().typeMenu == (int)CubeScript.types.numero)
                {
                    foreach (GameObject c in this.objects)
                    {
                        if (c.GetComponent<CubeScript>().value == 0)
                        {
                            lastTypeMenu = c.GetComponent<CubeScript>().typeMenu;
                        }
                        else
                        {
                            switch (lastTypeMenu)
                            {
                                case 0:
                                    this.sum += c.GetComponent<CubeScript>().value;
                                    break;
                                case 1:
                                    this.sum -= c.GetComponent<CubeScript>().value;
                                    break;
                                case 2:
                                    this.sum *= c.GetComponent<CubeScript>().value;
                                    break;
                                case 3:
                                    this.sum /= c.GetComponent<CubeScript>().value;
                                    break;
                            }
                        }

                        // A 0.6 circle around each chain cube finds the Block objects touching it,
                        // and each one gets SetLayers.
                        RaycastHit2D[] rays = Physics2D.CircleCastAll(c.transform.position, 0.6f, Vector2.zero, 1f);

                        foreach (RaycastHit2D ray in rays)
                        {
                            if (ray.transform.CompareTag("Block"))
                            {
                                ray.transform.gameObject.GetComponent<BlockScript>().SetLayers();
                            }
                        }

                        if (c.transform.childCount > 0)
                        {
                            if (c != lastCube && c.transform.GetChild(c.transform.childCount - 1).CompareTag("Indestructible"))
                            {
                                // A cube with an Indestructible child is kept, unless it is the
                                // result cube that carries the result. It is moved onto the result
                                // cube's spot instead of being collected.
                                c.transform.position = lastCube.transform.position;
                                c.GetComponent<CubeScript>().SetSelected(false);
                            }
                            else
                            {
                                // AddResultTarget runs for every chain cube, the last cube
                                // included, unless the Indestructible branch above applies.
                                StartCoroutine(c.GetComponent<CubeScript>().AddResultTarget(cubeDestiny));
                            }
                        }
                        else
                        {
                            StartCoroutine(c.GetComponent<CubeScript>().AddResultTarget(cubeDestiny));
                        }

                        // The count drops once per chain cube, signs included.
                        LevelManager.lm.cubesBetweenNow--;
                    }

                    // Set after the loop, so the last cube receives the complete sum.
                    this.lastCube.GetComponent<CubeScript>().SetResult(this.sum);
                    this.quantAccounts += 1;
                }
                else
                {
                    // A chain that ends on a sign computes nothing; its cubes are only released.
                    foreach (GameObject cube in objects)
                    {
                        cube.GetComponent<CubeScript>().SetSelected(false);
                    }
                }

                // This is the diff field. The local diff declared next hides the field for the
                // rest of the method.
                this.diff -= 1;

                float diff = 0;

                // Keeps the canvas centre x between 2.5 and 5.5: point.x 1 shifts by +1.5, and
                // point.x 7 shifts by -1.5.
                if (point.x < 2.5f)
                {
                    diff = 2.5f - point.x;
                }
                else if (point.x > 5.5f)
                {
                    diff = -(point.x - 5.5f);
                }

                accountCanvas.transform.position = point + new Vector3(diff, 1.75f, 0);
                accountText.text += " = " + this.sum.ToString();
                accountCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(accountText.text.Length * 6, 12);
                // Both Invoke and CancelInvoke refer to HideAccountCanvas by this string, so
                // renaming the method means changing both.
                Invoke("HideAccountCanvas", 2);

                this.lastCube = null;
                this.lr.positionCount = 0;
                this.index = 0;
                this.lrPointer.positionCount = 0;
                this.objects.Clear();

                LevelManager.lm.UpdateMoves();

                // Restarting means the check runs 1.75 s after the latest release, not after an
                // earlier one.
                if(hasAccountCoroutine != null)
                {
                    StopCoroutine(hasAccountCoroutine);
                }
                hasAccountCoroutine = StartCoroutine(HasAccount());
            }
        }
    }

    /// <summary>
    /// Turns both lines red, writes the message and the calculation into unlearnedAccountCanvas,
    /// and starts the pulse only if it is not already running.
    /// </summary>
    private void ShowErrorMessage(string message, string account)
    {
        lr.material = errorMat;
        lrPointer.material = errorMat;
        unlearnedAccountCanvas.gameObject.SetActive(true);
        unlearnedAccountCanvas.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = message;
        unlearnedAccountCanvas.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = account;
        if (hasUnlearnedAccountCoroutine == null)
        {
            hasUnlearnedAccountCoroutine = StartCoroutine(AlertUnlearnedAccount());
        }
    }

    IEnumerator HasAccount()
    {
        yield return new WaitForSeconds(1.75f);

        bool hasAccount = false;
        // Gathered once and reused after later waits, so the swap below has to skip entries
        // destroyed in the meantime.
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Cube");

        for (int i = 0; i < gos.Length; i++)
        {
            // Value 0 marks a sign cube. The numbers touching a 0.8 circle around it are
            // collected, and the > 0 test leaves out the sign itself and other signs.
            if (gos[i].GetComponent<CubeScript>().value == 0)
            {
                String signal = gos[i].GetComponent<CubeScript>().signal;
                List<int> v = new List<int>();

                RaycastHit2D[] rays = Physics2D.CircleCastAll(gos[i].transform.position, 0.8f, Vector2.zero, 1f);

                foreach (RaycastHit2D ray in rays)
                {
                    if (ray.transform.CompareTag("Cube") && ray.transform.gameObject.GetComponent<CubeScript>().value > 0)
                    {
                        v.Add(ray.transform.gameObject.GetComponent<CubeScript>().value);
                    }
                }

                // v holds only positive values, so / and % never divide by zero and value - 1
                // never goes below 0 in the table lookup.
                if (v.Count > 1)
                {
                    for (int j = 0; j < v.Count; j++)
                    {
                        // Each pair is tried in both orders, so for - and ÷ the larger value may
                        // come first or second; a pair where v[j] is not greater than v[z] is
                        // skipped. The + and × branch also accepts j == z.
                        for (int z = 0; z < v.Count; z++)
                        {
                            // Same rules as Update. The break leaves only the z loop; the found
                            // flag then ends the search over gos.
                            if (signal.Equals("-"))
                            {
                                if (v.ElementAt(j) <= v.ElementAt(z) || (v.ElementAt(j) - v.ElementAt(z) > 10) || v.ElementAt(z) > 10 || (v.ElementAt(z) > table || v.ElementAt(j) > higherNumber))
                                {
                                    continue;
                                }

                                hasAccount = true;
                                break;
                            }
                            else if (signal.Equals("÷"))
                            {
                                if (v.ElementAt(j) <= v.ElementAt(z) || (v.ElementAt(j) / v.ElementAt(z) > 10) || v.ElementAt(j) % v.ElementAt(z) != 0 || v.ElementAt(z) > 10 || (v.ElementAt(z) > table || v.ElementAt(j) > higherNumber))
                                {
                                    continue;
                                }

                                hasAccount = true;
                                break;
                            }
                            else
                            {
                                if (accountsAllowed[v.ElementAt(j) - 1, v.ElementAt(z) - 1])
                                {
                                    hasAccount = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (hasAccount)
                {
                    break;
                }
            }
        }

        // No sign cube anywhere has a usable pair, so part of the grid is swapped.
        if (!hasAccount)
        {
            canvasShuffle.GetComponent<FadeInScript>().Init(0.25f, true);
            yield return new WaitForSeconds(1);

            // canPlay false stops Update from selecting cubes while the swap runs.
            canPlay = false;
            GameObject[] gos2 = GameObject.FindGameObjectsWithTag("Checker");

            // Collision counts are raised to 1000 for the swap and set back to 0 afterwards, the
            // same as in ChangeSkin.
            for (int i = 0; i < qCubes.Length; i++)
                qCubes[i].SetNumCollisions(1000);

            for (int i = 0; i < gos2.Length; i++)
                gos2[i].GetComponent<CheckerScript>().SetNumCollisions(1000);

            // Visits every second entry of gos, skipping destroyed and selected cubes. Each sign
            // becomes a random number, and each number becomes a random sign, chosen the same way
            // as in Start.
            for (int i = 0; i < gos.Length; i+=2)
            {
                if (gos[i] != null && !gos[i].GetComponent<CubeScript>().GetSelected())
                {
                    if (gos[i].GetComponent<CubeScript>().value == 0)
                    {
                        int indiceNumber = GetIndiceOfListNumber();

                        GameObject newCube = Instantiate(this.blockNumbers[0], gos[i].transform.position, gos[i].transform.rotation);
                        newCube.GetComponent<CubeScript>().value = this.listNumber[indiceNumber];
                        newCube.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = this.listNumber[indiceNumber].ToString();
                    }
                    else
                    {
                        int indiceSigns = this.listSign[UnityEngine.Random.Range(0, this.listSign.Count)];

                        Instantiate(this.blockSigns[indiceSigns], gos[i].transform.position, gos[i].transform.rotation);
                    }

                    Destroy(gos[i]);
                }
            }

            for (int i = 0; i < qCubes.Length; i++)
                qCubes[i].SetNumCollisions(0);

            for (int i = 0; i < gos2.Length; i++)
                gos2[i].GetComponent<CheckerScript>().SetNumCollisions(0);
            
            canPlay = true;
            canvasShuffle.GetComponent<FadeOutScript>().Init(0.25f, true);
        }

        // Clearing the handle lets Update and StopHasAccount see that no check is pending.
        this.hasAccountCoroutine = null;
    }

    /// <summary>
    /// Lets other code cancel the pending check and clear its handle.
    /// </summary>
    public void StopHasAccount()
    {
        StopCoroutine(this.hasAccountCoroutine);
        this.hasAccountCoroutine = null;
    }

    void HideAccountCanvas()
    {
        accountCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change; it passes dimension on to les.
    /// </summary>
    public void OnValidate()
    {
        les.AdjustLevel(this.dimension);
    }

    /// <summary>
    /// Skin cubes[0] is used for numbers, [1] for + and [2] for -. The switch reads each current
    /// prefab's signal, so repeated calls keep mapping + and - to the newest skin, and other signs
    /// stay as they are.
    /// </summary>
    public void ChangeSkin(bool isBeginning = false)
    {
        this.blockNumbers[0] = GameManager.gm.currentSkin.cubes[0];

        for (int i = 0; i < this.blockSigns.Length; i++)
        {
            switch ( this.blockSigns[i].GetComponent<CubeScript>().signal)
            {
                case "+":
                    this.blockSigns[i] = GameManager.gm.currentSkin.cubes[1];
                    break;
                case "-":
                    this.blockSigns[i] = GameManager.gm.currentSkin.cubes[2];
                    break;
            }
        }

        // The transfer panels are found by child name under cubeDestiny's parent, so renaming
        // those children breaks this lookup.
        cubeDestiny.parent.Find("CreateCubeTransferLeft").GetComponent<SpriteRenderer>().sprite = GameManager.gm.currentSkin.background;
        cubeDestiny.parent.Find("CreateCubeTransferLeft").GetComponentInChildren<Text>().color = GameManager.gm.currentSkin.cubeTransferColor.color;
        cubeDestiny.parent.Find("CreateCubeTransferRight").GetComponent<SpriteRenderer>().sprite = GameManager.gm.currentSkin.background;
        cubeDestiny.parent.Find("CreateCubeTransferRight").GetComponentInChildren<Text>().color = GameManager.gm.currentSkin.cubeTransferColor.color;

        GameObject[] gos = GameObject.FindGameObjectsWithTag("Cube");

        GameObject[] gos2 = GameObject.FindGameObjectsWithTag("Checker");

        // Mid-level, every Cube is rebuilt from the new skin at the same position. Only value is
        // copied onto new number cubes, and signs other than + and - are left untouched.
        if(gos != null && !isBeginning)
        {
            for (int i = 0; i < qCubes.Length; i++)
                qCubes[i].SetNumCollisions(1000);

            foreach (GameObject checker in gos2)
                checker.GetComponent<CheckerScript>().SetNumCollisions(1000);

            foreach (GameObject cube in gos)
            {
                int value = cube.GetComponent<CubeScript>().value;

                if (value == 0)
                {
                    string signal = cube.GetComponent<CubeScript>().signal;

                    Vector3 position = cube.transform.position;

                    switch (signal)
                    {
                        case "+":
                            Destroy(cube);
                            Instantiate(GameManager.gm.currentSkin.cubes[1], position, transform.rotation);
                            break;
                        case "-":
                            Destroy(cube);
                            Instantiate(GameManager.gm.currentSkin.cubes[2], position, transform.rotation);
                            break;
                    }
                }
                else
                {
                    Vector3 position = cube.transform.position;

                    Destroy(cube);
                    GameObject newCube = Instantiate(GameManager.gm.currentSkin.cubes[0], position, transform.rotation);
                    newCube.GetComponent<CubeScript>().value = value;
                    newCube.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = value.ToString();
                }
            }

            for (int i = 0; i < qCubes.Length; i++)
                qCubes[i].SetNumCollisions(0);

            foreach (GameObject checker in gos2)
                checker.GetComponent<CheckerScript>().SetNumCollisions(0);
        }
    }

    public int GetIndex()
    {
        return this.index;
    }

    /// <summary>
    /// Returns the live list, so changes made by a caller change the current chain.
    /// </summary>
    public List<GameObject> GetObjects()
    {
        return this.objects;
    }

    /// <summary>
    /// Runs until Update stops it. The alpha PingPong(Time.time × 0.25, 0.215) rises from 0 to
    /// 0.215 over about 0.86 s and then falls back. Waiting Time.deltaTime seconds comes to about
    /// one frame per step.
    /// </summary>
    IEnumerator AlertUnlearnedAccount()
    {
        Image errorPanel = unlearnedAccountCanvas.transform.GetChild(0).GetComponent<Image>();

        while (true)
        {
            errorPanel.color = new Color(1, 0, 0.3333333f, Mathf.PingPong(Time.time * 0.25f, 0.215f));
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
