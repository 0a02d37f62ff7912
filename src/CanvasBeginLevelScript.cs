/*
 * Intro card for a level. Start plays the level music, writes the level number, and shows either
 * the time or the moves panel, one objective panel, and the enabled helper items with their
 * counts. After 2.5 s InitFadeOut either opens the new-account canvas or calls
 * LevelManager.lm.StartLevel, then starts the fade and destroys this canvas 0.35 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasBeginLevelScript : MonoBehaviour
{
    public Text levelText;
    public Text movesText, timeText, resultTargetText, numberObjectivesText, dropText, destroyText;
    public GameObject movesPanel, timePanel, resultPanel, dropPanel, destroyPanel;
    public GameObject[] helpersPanels;
    public Text[] helpersTexts;
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.am.PlayMusic(GameManager.gm.SetMusic());
        //set level
        levelText.text = LevelManager.lm.level.ToString();
        //set parameter (time, moves, objective, objects to be destroy or objects to drop)
        if (LevelManager.lm.time > 0)
        {
            timeText.text = LevelManager.lm.time.ToString();
            timePanel.SetActive(true);
        }
        else
        {
            movesText.text = LevelManager.lm.moves.ToString();
            movesPanel.SetActive(true);
        }
        // Objectives are checked in a fixed order: result target, then drop count, then destroy
        // count. Only the first that applies is shown.
        if (LevelManager.lm.resultTarget.Length > 0)
        {
            if(LevelManager.lm.numberObjectives > 1)
            {
                numberObjectivesText.text = LevelManager.lm.numberObjectives.ToString()+"x";
                numberObjectivesText.gameObject.SetActive(true);
            }
            // Shows the last target: with numberObjectives 3 the texts read "3x" and
            // resultTarget[2]. numberObjectives must lie between 1 and the array's length.
            resultTargetText.text = LevelManager.lm.resultTarget[LevelManager.lm.numberObjectives - 1].ToString();
            resultPanel.SetActive(true);
        } else if(LevelManager.lm.objectsToDrop > 0)
        {
            dropText.text = LevelManager.lm.objectsToDrop.ToString();
            dropPanel.SetActive(true);
        }else if (LevelManager.lm.objectsToDestroy > 0)
        {
            destroyText.text = LevelManager.lm.objectsToDestroy.ToString();
            destroyPanel.SetActive(true);
        }
        //set helpers itens
        for(int i=0;i<GameManager.gm.quantHelpItens.Length;i++)
        {
            if (GameManager.gm.enabledHelpItens[i])
            {
                helpersPanels[i].SetActive(true);
                helpersTexts[i].text = GameManager.gm.quantHelpItens[i].ToString();
            }
        }
        //wait
        StartCoroutine(InitFadeOut());
    }

    //wait some time and play stuff
    private IEnumerator InitFadeOut()
    {
        yield return new WaitForSeconds(2.5f);
        // On a new account StartLevel is not called here; the root object of newAccountText is
        // activated in its place.
        if (LevelManager.lm.isNewAccount)
        {
            LevelManager.lm.newAccountText.transform.root.gameObject.SetActive(true);
        }
        else
        {
            LevelManager.lm.StartLevel();
        }
        GetComponent<FadeOutScript>().Init();
        Destroy(gameObject,0.35f);
    }
}
