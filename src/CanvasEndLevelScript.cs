/*
 * Win screen. Start shows the level number and raises difficulty, capped at 5. OnEnable runs on
 * every activation: it plays the win effect, sets CubesManager.cm.canPlay false, and animates the
 * stars. It also starts PlayerAccount.pa coroutines for the next level, the best star count and
 * gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasEndLevelScript : MonoBehaviour
{
    public Text textLevel;
    public GameObject[] starsImage;
    public GameObject CanvasCongratulations;

    private void Start()
    {
        textLevel.text = LevelManager.lm.level.ToString();
        // Unity calls Start once, after the first OnEnable, so difficulty rises once per instance.
        GameManager.gm.difficulty++;
        if (GameManager.gm.difficulty > 5)
        {
            GameManager.gm.difficulty = 5;
        }
    }

    private void OnEnable()
    {
        AudioManager.am.PlayEffect(Effects.WinGame);
        CanvasCongratulations.SetActive(true);
        CubesManager.cm.canPlay=false;
        StartCoroutine(UpdateStars());
        // Unlocks only beyond the current unlocked level and below the level count. For example,
        // finishing level 4 with gm.level 4 and 10 levels sets 5 and passes {"level":5}.
        if ((LevelManager.lm.level + 1 > GameManager.gm.level) && (LevelManager.lm.level < LevelManager.lm.levelsData.levels.Length))
        {
            GameManager.gm.level = LevelManager.lm.level + 1;
            StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{ \"level\":"+(LevelManager.lm.level+ 1) + "}"));
        }
        int pastStars;
        // A level's entry in pd.stars is converted through its text; levels beyond its length
        // count as 0, and stars are passed only when they beat that value.
        if(LevelManager.lm.level-1 < PlayerAccount.pa.pd.stars.Length)
        {
            pastStars = System.Convert.ToInt32(PlayerAccount.pa.pd.stars[LevelManager.lm.level-1].ToString());
        }
        else
        {
            pastStars = 0;
        }
        if (LevelManager.lm.remainingStars > pastStars)
        {
            StartCoroutine(PlayerAccount.pa.CalritixSetStarsLevel(LevelManager.lm.level, LevelManager.lm.remainingStars.ToString()));
        }
        // Gold grows by 10 on each activation, and the new total is passed on.
        GameManager.gm.gold+=10;
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{ \"gold\":" + GameManager.gm.gold + "}"));
    }

    private IEnumerator UpdateStars()
    {
        // Stars appear after 3.5 s, one every 0.5 s; remainingStars must not exceed
        // starsImage.Length.
        yield return new WaitForSeconds(3.5f);
        for (int i = 0; i < LevelManager.lm.remainingStars; i++)
        {
            starsImage[i].SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void SetFirstTime(bool value)
    {
        GameManager.gm.firstTime = value;
        StopMusic();
    }

    public void StopMusic()
    {
        AudioManager.am.FadeOut(GameManager.gm.music);
    }
}
