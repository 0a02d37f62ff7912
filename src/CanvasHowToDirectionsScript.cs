/*
 * Directions tutorial canvas. It destroys its second child after 2 s. When the end-level canvas
 * appears, it hides it, shows a congratulation child 2.5 s later, then after another 2.5 s loads
 * scene 3 with level 1.
 */
using UnityEngine;

public class CanvasHowToDirectionsScript : MonoBehaviour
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
            Invoke("ShowCongratulations", 2.5f);
        }
    }

    private void ShowCongratulations() {
        // Once the earlier Destroy has taken effect, index 1 refers to the child that followed the
        // destroyed one.
        transform.GetChild(1).gameObject.SetActive(true);
        Invoke("LoadLevel", 2.5f);
    }

    private void LoadLevel() {
        GameManager.gm.currentLevel = 1;
        GetComponent<LoadLevelScript>().LoadLevel(3);
    }
}
