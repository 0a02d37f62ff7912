/*
 * Shows the current level number in the pause panel's first label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasPauseScript : MonoBehaviour
{
    private void Start() {
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "" + LevelManager.lm.level;
    }
}
