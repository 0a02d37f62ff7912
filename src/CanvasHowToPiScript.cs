/*
 * Pi tutorial canvas. It destroys its second child after 2 s. When the end-level canvas appears,
 * it hides it and, 3 s later, loads scene 3 with current level 75. Every frame it stops
 * CubesManager's account coroutine if one is running.
 */
using UnityEngine;

public class CanvasHowToPiScript : MonoBehaviour
{
    private GameObject[] cubes;
    private GameObject canvasEndLevel;

    private void Start() {
        Invoke("Init", 0.5f);
        Destroy(transform.GetChild(1).gameObject, 2);
        canvasEndLevel = LevelManager.lm.CanvasEndLevel;
    }

    private void Init() {
    }

    private void Update() {
        if (canvasEndLevel.activeSelf) {
            canvasEndLevel.SetActive(false);
            Invoke("LoadLevel", 3);
        }

        if (CubesManager.cm.hasAccountCoroutine != null) {
            CubesManager.cm.StopHasAccount();
        }
    }

    private void LoadLevel() {
        GameManager.gm.currentLevel = 75;
        GetComponent<LoadLevelScript>().LoadLevel(3);
    }
}
