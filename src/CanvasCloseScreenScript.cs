/*
 * Covers the screen with a grid sized for 14 full-width rows of 16 image cells. StartLines reveals
 * the cells row by row and ShowLine reveals them cell by cell. isDone becomes true once the last
 * row's final cell is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasCloseScreenScript : MonoBehaviour
{
    private float timeBetweenLines, timeBetweenPices;
    [HideInInspector]
    public bool isDone;

    // Start is called before the first frame update
    void Start()
    {
        isDone = false;
        transform.GetChild(0).GetComponent<GridLayoutGroup>().cellSize = new Vector2(GetComponent<RectTransform>().rect.width, GetComponent<RectTransform>().rect.height/14);
        // The 0.3 s is split across 14 rows, about 0.0214 s each, and each row's share across 16
        // cells, about 0.0013 s. WaitForSeconds resumes no sooner than the next frame, so the real
        // pacing follows the frame rate.
        timeBetweenLines = 0.3f / 14;
        timeBetweenPices = timeBetweenLines / 16;
        StartCoroutine(StartLines());
    }

    private IEnumerator StartLines()
    {
        float width = GetComponent<RectTransform>().rect.width / 16;
        float height = GetComponent<RectTransform>().rect.height / 14;
        Transform parentPanel = transform.GetChild(0);
        for (int i = 0; i < parentPanel.childCount; i++)
        {
            parentPanel.GetChild(i).GetComponent<GridLayoutGroup>().cellSize = new Vector2(width, height);
        }

        // Every row except the last starts on its own delay. The last row is started separately
        // with isLast, so only it sets isDone.
        for (int i=0; i < parentPanel.childCount-1;i++)
        {
            yield return new WaitForSeconds(timeBetweenLines);
            StartCoroutine(ShowLine(parentPanel.GetChild(i)));
        }
        yield return new WaitForSeconds(0.0005f);
        StartCoroutine(ShowLine(parentPanel.GetChild(parentPanel.childCount-1), true));
    }

    private IEnumerator ShowLine(Transform line, bool isLast = false)
    {
        for(int i = 0; i < line.childCount; i++)
        {
            yield return new WaitForSeconds(timeBetweenPices);
            line.GetChild(i).GetComponent<Image>().enabled = true;
        }
        if (isLast)
        {
            isDone = true;
        }
    }
}
