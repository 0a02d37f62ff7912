/*
 * Opening wipe. The first child holds row panels whose image pieces are sized to a 16 × 14 grid of
 * the canvas. Rows start one after another, each disables its pieces left to right, and the canvas
 * destroys itself when the last row finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CanvasOpenScreenScript : MonoBehaviour
{
    private float timeBetweenLines;
    private float timeBetweenPices;

    private void Start() {
        transform.GetChild(0).GetComponent<GridLayoutGroup>().cellSize = 
            new Vector2(GetComponent<RectTransform>().rect.width, GetComponent<RectTransform>().rect.height/14);

        // About 0.3 s in total for the row starts: 0.3 / 14 ≈ 0.0214 s between rows and 0.0214 /
        // 16 ≈ 0.0013 s between pieces. One row's 16 pieces therefore take roughly one row gap.
        timeBetweenLines = 0.3f / 14;
        timeBetweenPices = timeBetweenLines / 16;
        StartCoroutine(StartLines());
    }

    private IEnumerator StartLines() {
        float width = GetComponent<RectTransform>().rect.width / 16;
        float height = GetComponent<RectTransform>().rect.height / 14;
        Transform parentPanel = transform.GetChild(0);
        for (int i = 0; i < parentPanel.childCount; i++) {
            parentPanel.GetChild(i).GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, height);
        }

        for (int i = 0; i < parentPanel.childCount-1; i++) {
            yield return new WaitForSeconds(timeBetweenLines);
            StartCoroutine(ShowLine(parentPanel.GetChild(i)));
        }

        yield return new WaitForSeconds(0.0005f);
        // The last row is started on its own with isLast set, so its completion destroys the whole
        // canvas.
        StartCoroutine(ShowLine(parentPanel.GetChild(parentPanel.childCount - 1), true));
    }

    private IEnumerator ShowLine(Transform line, bool isLast = false) {
        for (int i = 0; i < line.childCount; i++) {
            yield return new WaitForSeconds(timeBetweenPices);
            line.GetChild(i).GetComponent<Image>().enabled = false;
        }
        if (isLast) {
            Destroy(this.gameObject);
        }
    }
}
