/*
 * Fills a bar one step per Move call toward the current LevelManager target and shows how many
 * steps remain. Queued results are counted down in steps; when one runs out it is reported to
 * LevelManager, and a return of 2 resets the bar for the next objective.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VaccineLiquidScript : MonoBehaviour {
    /// <summary>
    /// The head entry is the result whose steps resCurrent counts down.
    /// </summary>
    public Queue results = new Queue ();

    RectTransform rt;
    float dist;
    float finalPos;
    int quant;
    int remainingTarget;
    Text resultText;
    public RectTransform mark;
    int resCurrent;

    void Start() {
        rt = GetComponent<RectTransform>();
        // Expects the parent's third child to hold a Text on its first child.
        resultText = transform.parent.GetChild(2).GetChild(0).GetComponent<Text>();
        Init ();
    }

    void Init() {
        rt.sizeDelta = new Vector2 (0, rt.sizeDelta.y);
        mark.sizeDelta = new Vector2 (0, mark.sizeDelta.y);
        quant = 0;

        remainingTarget = LevelManager.lm.resultTarget [LevelManager.lm.numberObjectives - 1];
        resultText.text = remainingTarget.ToString ();
        StartCoroutine (NewNumberTargetText (resultText));
        // Targets up to 10 use a fixed step of 10.4; larger targets share 104 among their steps,
        // e.g. a target of 20 gives 5.2.
        if (remainingTarget <= 10) {
            dist = 10.4f;
        } else {
            dist = 104f / LevelManager.lm.resultTarget [LevelManager.lm.numberObjectives - 1];
        }

        mark.sizeDelta = new Vector2 (dist * remainingTarget, mark.sizeDelta.y);
    }

    public void SetResults(int r) {
        // Only the first queued result seeds resCurrent; later ones are added in Move when the
        // head is dequeued.
        if (results.Count == 0) {
            resCurrent = r;
        }
        results.Enqueue (r);
    }

    public IEnumerator Move(int signal) {


        quant += signal;
        float nextWidth = dist * quant;

        // Every move, forward or back, uses up one step of the head result.
        resCurrent -= 1;

        if (signal > 0) {
            remainingTarget -= 1;
        } else {
            remainingTarget += 1;
        }

        // Going past the target makes remainingTarget negative, and the excess is shown as a
        // positive number.
        resultText.text = Mathf.Abs (remainingTarget).ToString ();

        if (quant < 0) {
            quant = 0;
            nextWidth = 0;
        }
        // Caps the width at 149 however far quant grows.
        if (nextWidth > 149) {
            nextWidth = 149f;
        }

        // Grows or shrinks the bar by signal × dist × 4 per second until it passes nextWidth, then
        // snaps to it exactly.
        while (true) {
            if (signal > 0) {
                if (rt.sizeDelta.x > nextWidth) {
                    rt.sizeDelta = new Vector2 (nextWidth, rt.sizeDelta.y);
                    break;
                }
            } else if (rt.sizeDelta.x < nextWidth) {
                rt.sizeDelta = new Vector2 (nextWidth, rt.sizeDelta.y);
                break;
            }

            rt.sizeDelta += new Vector2 (signal * dist * Time.deltaTime * 4f, 0f);
            yield return new WaitForSeconds (Time.deltaTime);
        }

        if (resCurrent <= 0) {
            if (LevelManager.lm.UpdateResultTarget ((int)results.Dequeue ()) == 2)
                Init ();
            if (results.Count > 0) {
                resCurrent += (int)results.Peek ();
            }
        }
    }

    IEnumerator NewNumberTargetText(Text t) {
        t.fontSize = 100;
        // Falls by 2 per frame from 100, reaching 40 after 30 frames.
        while (t.fontSize > 40) {
            t.fontSize -= 2;
            yield return null;
        }
        t.fontSize = 40;
    }
}
