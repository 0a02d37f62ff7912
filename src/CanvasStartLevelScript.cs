/*
 * Shows the level-start dialog. Start unlocks level buttons up to the player's progress and, on a
 * return visit, opens the next level's dialog automatically after a short input block. The level
 * fields are filled in by a level button before ShowCanvas, which shows either a move count or a
 * time limit, exactly one objective panel, and the owned helper counts. LoadLevel picks a tutorial
 * scene or the game scene and loads it only after the closing-screen transition reports it has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasStartLevelScript : MonoBehaviour {

    public int level;
    public int moves;
    public int time;
    public int resultTarget;
    public int numberObjectives;
    public int objectsToDrop;
    public int objectsToDestroy;

    public GameObject levelText;
    public GameObject movementsPanel;
    public GameObject movesText;
    public GameObject timePanel;
    public Text timeText;
    public GameObject resultPanel;
    public GameObject resultTargetText;
    public Text numberObjectivesText;
    public GameObject dropPanel;
    public GameObject dropText;
    public GameObject destroyPanel;
    public GameObject destroyText;
    public Transform levelButtonPanel;
    public Transform levelButtonImage;
    public GameObject blocksClickPanel;
    
    public static CanvasStartLevelScript csls;
    public GameObject[] helpersPanels;
    public Text[] helpersTexts;

    public GameObject CanvasCloseScreen;

    // Use this for initialization
    void Start () {

        // The static instance exists only once this object's Start has run.
        csls = this;
        // The loop starts at child 1 and includes GameManager.gm.level, so children 1 through
        // level become interactable and child 0 is left as it is.
        for (int i = 1; i <= GameManager.gm.level; i++)
        {
            levelButtonImage.GetChild(i).GetComponent<Button>().interactable = true;
        }

        // On a return visit, clicks are blocked for 2 seconds and then the current level's start
        // dialog opens automatically.
        if(!GameManager.gm.firstTime)
        {
            blocksClickPanel.SetActive(true);
            Invoke("ShowCanvasStartNextLevel", 2);
        }
	}

    public void ShowCanvas()
    {
        GetComponent<FadeInScript>().Init();
        levelText.GetComponent<Text>().text = level.ToString();
        // A positive time marks a timed level. Otherwise the level is limited by moves.
        if(time > 0)
        {
            movementsPanel.SetActive(false);
            timePanel.SetActive(true);
            resultTargetText.GetComponent<Text>().text = resultTarget.ToString();
            timeText.text = time.ToString();
        }else
        {
            movementsPanel.SetActive(true);
            timePanel.SetActive(false);
            resultTargetText.GetComponent<Text>().text = resultTarget.ToString();
            movesText.GetComponent<Text>().text = moves.ToString();
        }
        resultPanel.SetActive(false);
        dropPanel.SetActive(false);
        destroyPanel.SetActive(false);
        // Only one objective panel is shown, with priority result target, then drop, then destroy.
        if(resultTarget > 0)
        {
            // The multiplier label appears only for more than one objective, for example 3 shows
            // "3x".
            if(numberObjectives > 1)
            {
                numberObjectivesText.text = numberObjectives.ToString() + "x";
                numberObjectivesText.gameObject.SetActive(true);
            }else
            {
                numberObjectivesText.gameObject.SetActive(false);
            }
            resultTargetText.GetComponent<Text>().text = resultTarget.ToString();
            resultPanel.SetActive(true);
        }
        else if(objectsToDrop > 0)
        {
            dropText.GetComponent<Text>().text = objectsToDrop.ToString();
            dropPanel.SetActive(true);
        }
        else if(objectsToDestroy > 0)
        {
            destroyText.GetComponent<Text>().text = objectsToDestroy.ToString();
            destroyPanel.SetActive(true);
        }

        // Helper panels are only ever switched on here, never off.
        for(int i = 0; i < GameManager.gm.quantHelpItens.Length; i++)
        {
            if(GameManager.gm.enabledHelpItens[i])
            {
                helpersPanels[i].SetActive(true);
                helpersTexts[i].text = GameManager.gm.quantHelpItens[i].ToString();
            }
        }
        // Raises the sorting order so the canvas draws in front.
        GetComponent<Canvas>().sortingOrder = 1;
    }

    public void LoadLevel()
    {
        GameManager.gm.firstTime = false;
        GameManager.gm.currentLevel = level;

        // Levels 1, 51 and 75 open tutorial scenes first. Levels 2 to 970 load build index 3, and
        // any other value loads nothing.
        if(level == 1)
        {
            StartCoroutine(ChangeLevel("SceneHowTo"));
        }else if(level == 51){
            StartCoroutine(ChangeLevel("SceneHowToBrick"));
        }else if(level == 75){
            StartCoroutine(ChangeLevel("SceneHowToPi"));
        }else if(level >=2 && level <=970)
        {
            StartCoroutine(ChangeLevel(3));
        }
    }

    IEnumerator ChangeLevel(int index)
    {
        CanvasCloseScreen.SetActive(true);
        CanvasCloseScreenScript ccss = CanvasCloseScreen.GetComponent<CanvasCloseScreenScript>();
        // Polls once per frame until the closing screen reports it is done, then loads the scene.
        while(!ccss.isDone)
        {
            yield return null;
        }
        SceneManager.LoadScene(index);
    }

    IEnumerator ChangeLevel(string name)
    {
        CanvasCloseScreen.SetActive(true);
        CanvasCloseScreenScript ccss = CanvasCloseScreen.GetComponent<CanvasCloseScreenScript>();
        while(!ccss.isDone)
        {
            yield return null;
        }
        SceneManager.LoadScene(name);
    }

    void ShowCanvasStartNextLevel()
    {
        blocksClickPanel.SetActive(false);
        // Uses the child whose index equals GameManager.gm.level, the same numbering Start uses.
        levelButtonImage.GetChild(GameManager.gm.level).GetComponent<LevelButtonScript>().SetDataCanvasStartLevel();
    }

    public void LoadMainMenu()
    {
        // Activates the object first, because a coroutine can't start on an inactive GameObject.
        // Build index 1 is then loaded.
        gameObject.SetActive(true);
        StartCoroutine(ChangeLevel(1));
    }

    public void StopMusic()
    {
        AudioManager.am.FadeOut(Songs.LevelList);
        Destroy(GameObject.FindWithTag("MusicPlayer"));
    }
}
