/*
 * Loss screen. Start lowers difficulty once per instance, not below 0. Each activation plays the
 * loss effect and sets CubesManager.cm.canPlay false.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameOverScript : MonoBehaviour
{
    public Text textLevel;

    private void Start()
    {
        textLevel.text = LevelManager.lm.level.ToString();
        GameManager.gm.difficulty--;
        if (GameManager.gm.difficulty < 0)
        {
            GameManager.gm.difficulty = 0;
        }
    }

    private void OnEnable()
    {
        AudioManager.am.PlayEffect(Effects.LostGame);
        CubesManager.cm.canPlay = false;
    }

    public void SetFirstTime(bool value)
    {
        GameManager.gm.firstTime = value;
    }

    public void StopMusic()
    {
        AudioManager.am.FadeOut(GameManager.gm.music);
    }
}
