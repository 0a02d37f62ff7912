/*
 * Runs the in-level HUD. At start it shows either a time or a moves counter, any drop, destroy or
 * result goals, and the remaining counts of three help items kept in
 * GameManager.gm.quantHelpItens: index 0 adds moves, 1 swaps two cubes, 2 destroys a cube. The
 * swap and destroy buttons share one selection state and one polling coroutine. A first press
 * starts polling the mouse until a cube is picked, and a second press on the same button cancels
 * it. Each use lowers the stored count, refreshes its label and sends the new count through
 * PlayerAccount.pa.CalritixUpdatePlayerData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameScript : MonoBehaviour
{
    public Text movesText;
    public Text timeText;
    public Text dropText;
    public Text destroyText;
    public GameObject movesPanel;
    public GameObject timePanel;
    public GameObject resultPanel;
    public GameObject dropPanel;
    public GameObject destroyPanel;

    public Text moreMovesQuantText;
    public Text changeCubePositionQuantText;
    public Text destroyCubeQuantText;

    private GameObject go1;
    private GameObject go2;

    /// <summary>
    /// -1 means no help item is waiting for a target, 1 means swap and 2 means destroy. While one
    /// is pending, the other button does nothing, because each button acts only on its own value or
    /// on -1.
    /// </summary>
    private int clicked;
    /// <summary>
    /// Handle to the polling coroutine so a second press can stop it. The coroutine clears it
    /// itself after a successful use.
    /// </summary>
    private Coroutine currentCoroutine;

    private void Start() {
        clicked = -1;
        // A time limit wins: a level with time > 0 shows only the timer panel, otherwise only the
        // moves panel.
        if (LevelManager.lm.time > 0) {
            timeText.text = "" + LevelManager.lm.time;
            timePanel.SetActive(true);
        }
        else {
            movesText.text = "" + LevelManager.lm.moves;
            movesPanel.SetActive(true);
        }
        if (LevelManager.lm.resultTarget.Length > 0 && LevelManager.lm.level > 200) {
            resultPanel.SetActive(true);
        }
        if(LevelManager.lm.objectsToDropInitial > 0) {
            dropText.text = ""+ LevelManager.lm.objectsToDropInitial;
            dropPanel.transform.parent.parent.gameObject.SetActive(true);
            dropPanel.SetActive(true);
        }
        if (LevelManager.lm.objectsToDestroy > 0 && LevelManager.lm.useObjectsDestroy) {
            destroyText.text = "" + LevelManager.lm.objectsToDestroy;
            // The shared container is reached through dropPanel's grandparent, so it is switched
            // on even when only the destroy goal applies.
            dropPanel.transform.parent.parent.gameObject.SetActive(true);
            destroyPanel.SetActive(true);
        }

        moreMovesQuantText.text = GameManager.gm.quantHelpItens[0].ToString();
        changeCubePositionQuantText.text = GameManager.gm.quantHelpItens[1].ToString();
        destroyCubeQuantText.text = GameManager.gm.quantHelpItens[2].ToString();
    }

    /// <summary>
    /// Does nothing when no extra-moves items are left. Otherwise it adds m to the level's moves,
    /// updates the level's own moves label and the item counter.
    /// </summary>
    public void AddMoves(int m) {
        if (GameManager.gm.quantHelpItens[0] > 0) {
            AudioManager.am.PlayEffect(Effects.SelectionHelpItem);
            LevelManager.lm.moves += m;
            LevelManager.lm.textMoves.GetComponent<Text>().text = LevelManager.lm.moves.ToString();
            GameManager.gm.quantHelpItens[0]--;
            moreMovesQuantText.text = GameManager.gm.quantHelpItens[0].ToString();

            // Sends JSON with the new remaining count; for example, 2 items left gives
            // {"moreFiveMoves":2}.
            StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{\"moreFiveMoves\":" + GameManager.gm.quantHelpItens[0] + "}"));
        }
    }

    public void ChangeCubePosition() {
        if (GameManager.gm.quantHelpItens[1] > 0) {
            // A second press while a swap is pending cancels it: the first picked cube stops
            // shaking, the button returns to full opacity and polling stops.
            if (clicked == 1) {
                AudioManager.am.PlayEffect(Effects.SelectionBack);
                if (go1) {
                    Destroy(go1.GetComponent<ShakeScript>());
                }
                changeCubePositionQuantText.transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
                clicked = -1;
            }
            else if (clicked == -1) {
                AudioManager.am.PlayEffect(Effects.SelectionHelpItem);
                clicked = 1;
                currentCoroutine = StartCoroutine(SwitchCubePosition());
            }
        }
    }

    /// <summary>
    /// The first cube hit becomes go1 and starts shaking. A hit on a different cube becomes go2,
    /// and the two trade names, sprites, CubeScript value, typeMenu, code and signal, and their
    /// first child, while both objects stay where they are. GetMouseButton counts a held button, so
    /// dragging from go1 onto another cube also completes the swap. Hits on go1 itself are ignored.
    /// </summary>
    private IEnumerator SwitchCubePosition() {
        go1 = null;
        go2 = null;
        Image im = changeCubePositionQuantText.transform.parent.GetComponent<Image>();
        while (true) {
            if (Input.GetMouseButton(0)) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 5.0f);
                if (hit.collider != null && hit.collider.gameObject.CompareTag("Cube")) {
                    if (!go1) {
                        go1 = hit.collider.gameObject;
                        go1.AddComponent<ShakeScript>();
                    }
                    else if(go1 != hit.collider.gameObject) {
                        go2 = hit.collider.gameObject;
                        (go1.name, go2.name) = (go2.name, go1.name);

                        SpriteRenderer srGo1 = go1.GetComponent<SpriteRenderer>();
                        SpriteRenderer srGo2 = go2.GetComponent<SpriteRenderer>();
                        (srGo1.sprite, srGo2.sprite) = (srGo2.sprite, srGo1.sprite);

                        CubeScript csGo1 = go1.GetComponent<CubeScript>();
                        CubeScript csGo2 = go2.GetComponent<CubeScript>();
                        (csGo1.value, csGo2.value) = (csGo2.value, csGo1.value);
                        (csGo1.typeMenu, csGo2.typeMenu) = (csGo2.typeMenu, csGo1.typeMenu);
                        (csGo1.code, csGo2.code) = (csGo2.code, csGo1.code);
                        (csGo1.signal, csGo2.signal) = (csGo2.signal, csGo1.signal);

                        // When both cubes have a child, go1's child is appended to go2 at index 1.
                        // go2's GetChild(0) is therefore still its own child, which then moves to
                        // go1. Each child is snapped to local (0, -0.05, 0) with no rotation.
                        if (go1.transform.childCount > 0 && go2.transform.childCount > 0) {
                            go1.transform.GetChild(0).SetParent(go2.transform);
                            go2.transform.GetChild(0).SetParent(go1.transform);
                            go1.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(0, -0.05f, 0);
                            go1.transform.GetChild(0).GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
                            go2.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(0, -0.05f, 0);
                            go2.transform.GetChild(0).GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
                        }
                        else if (go1.transform.childCount > 0) {
                            go1.transform.GetChild(0).SetParent(go2.transform);
                            go2.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(0, -0.05f, 0);
                            go2.transform.GetChild(0).GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
                        }
                        else if (go2.transform.childCount > 0) {
                            go2.transform.GetChild(0).SetParent(go1.transform);
                            go1.transform.GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(0, -0.05f, 0);
                            go1.transform.GetChild(0).GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
                        }

                        GameManager.gm.quantHelpItens[1]--;
                        changeCubePositionQuantText.text = GameManager.gm.quantHelpItens[1].ToString();
                        im.color = new Color(1, 1, 1, 1);
                        Destroy(go1.GetComponent<ShakeScript>());
                        // Clears the shared selection state before sending the update so either
                        // button accepts a new press. The break then ends the coroutine.
                        currentCoroutine = null;
                        clicked = -1;

                        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{ \"changeCubePosition\":" + GameManager.gm.quantHelpItens[1] + "}"));
                        break;
                    }
                }                
            }
            // Pulses the button's alpha while waiting. PingPong returns 0 to 0.5, so alpha runs
            // 0.5 to 1 and back, one cycle taking about 1 / 0.75 ≈ 1.33 s.
            im.color = new Color(1f, 1f, 1f, 0.5f + Mathf.PingPong(Time.time * 0.75f, 0.5f));
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    public void DestroyCube() {
        if (GameManager.gm.quantHelpItens[2] > 0) {
            // Cancels a pending destroy. No cube has been marked yet, so only the button colour
            // and the coroutine need resetting.
            if (clicked == 2) {
                AudioManager.am.PlayEffect(Effects.SelectionBack);
                destroyCubeQuantText.transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
                clicked = -1;
            }
            else if (clicked == -1) {
                AudioManager.am.PlayEffect(Effects.SelectionHelpItem);
                clicked = 2;
                currentCoroutine = StartCoroutine(RemoveCube());
            }
        }
    }

    /// <summary>
    /// GetMouseButtonDown counts only a fresh press. The first Cube-tagged object under the pointer
    /// is destroyed and the item is used up.
    /// </summary>
    private IEnumerator RemoveCube() {
        Image im = destroyCubeQuantText.transform.parent.GetComponent<Image>();
        while (true) {
            if (Input.GetMouseButtonDown(0)) {
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 5.0f);
                if (hit.collider != null && hit.collider.gameObject.CompareTag("Cube")) {
                    im.color = new Color(1, 1, 1, 1);
                    Destroy(hit.collider.gameObject);

                    GameManager.gm.quantHelpItens[2]--;
                    destroyCubeQuantText.text = GameManager.gm.quantHelpItens[2].ToString();
                    currentCoroutine = null;
                    clicked = -1;

                    // Empties the collection returned by CubesManager.cm.GetObjects() once the
                    // cube has been destroyed.
                    CubesManager.cm.GetObjects().Clear();

                    StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{ \"destroyCube\":" + GameManager.gm.quantHelpItens[2] + "}"));
                    break;
                }                
            }
            im.color = new Color(1f, 1f, 1f, 0.5f + Mathf.PingPong(Time.time * 0.75f, 0.5f));
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
}
