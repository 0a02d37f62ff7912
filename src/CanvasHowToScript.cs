/*
 * First tutorial canvas. It destroys its fourth child after 2 s. From 0.5 s on, it waits until
 * CubesManager starts its account coroutine, then hides children 1 and 2 and stops that coroutine.
 * When the end-level canvas appears, it hides it and loads the directions tutorial scene 3 s
 * later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasHowToScript : MonoBehaviour
{
    public GameObject[] cubes;
    private GameObject canvasEndLevel;

    private void Start() {
        Invoke("Init", 0.5f);
        Destroy(transform.GetChild(3).gameObject, 2);
        canvasEndLevel = LevelManager.lm.CanvasEndLevel;
    }

    private void Init() {
        StartCoroutine(HideText());
    }

    private IEnumerator HideText() {
        // Checks about once per frame until the coroutine handle is set.
        while (CubesManager.cm.hasAccountCoroutine == null) {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        CubesManager.cm.StopHasAccount();
    }

    private void Update()
    {
        if (canvasEndLevel.activeSelf) {
            canvasEndLevel.SetActive(false);
            Invoke("LoadLevel", 3);
        }
    }

    private void LoadLevel() {
        GetComponent<LoadLevelScript>().LoadLevel("SceneHowToDirections");
    }
}
