/*
 * Runs one level's rules. Awake loads settings for GameManager's current level, opens the missions
 * list and sets up star labels. Callers then report moves, finished results and dropped or
 * destroyed objects through the public Update methods, and each report can close a mission, dim a
 * star or start a game-over check. When no missions remain, the end-level canvas appears. Scene
 * changes first show the close-screen canvas and wait for it to finish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Unity.VectorGraphics;
using System.Collections.Generic;
public class LevelManager : MonoBehaviour
{
	public int level;
	public int moves;
	public float time;
	/// <summary>
	/// Handle of the running timer, so that meeting every target or mission can stop it; it stays
	/// null when no timer was started.
	/// </summary>
	Coroutine coroutineTime;
	public int[] resultTarget;
	public int numberObjectives;
	/// <summary>
	/// True when the level has at least one result target; UpdateMoves then leaves the zero-move
	/// check to the other report methods.
	/// </summary>
	bool useResultTarget;
	public int objectsToDrop;
	/// <summary>
	/// Stores the drop goal as loaded, because objectsDroped counts up toward it while
	/// objectsToDrop is left unchanged.
	/// </summary>
	[HideInInspector] public int objectsToDropInitial;
	public int objectsDroped;
	public int cubesBetweenDrop;
	public int cubesBetweenNow;
	public GameObject cubeDrop;
	public int objectsToDestroy;
	public bool useObjectsDestroy;
	/// <summary>
	/// Open mission ids: 1 is result targets, 2 is destroy goal, 3 is drop goal.
	/// </summary>
	public List<int> missions = new List<int>();
	public Text dropText;
	public Text destroyText;
	public GameObject textMoves;
	public Text restamText;
	public Text jogadasText;
	public GameObject textResultTarget;
	public Text textNumberObjectives;
	public GameObject textTime;
	public Animator textMovesAnim;
	public GameObject CanvasGameOver;
	public GameObject CanvasEndLevel;
	public GameObject CanvasCloseScreen;
	public Transform cubesEditorPanel;


	public string newAccount;
	public bool isNewAccount; 
	public Text newAccountText;

	public int[] starsValue;
	public SVGImage[] starsSprite;
	public Text[] startsText;
	public SpriteRenderer starBorder;

	public LevelsDataScript levelsData;
	public int currentLevel;

	/// <summary>
	/// Stars still lit, from 3 down to 0; index remainingStars - 1 is the next star to dim.
	/// </summary>
	[HideInInspector] public int remainingStars;
	

	PlayerData info;

	public static LevelManager lm;
	void Awake()
	{
		// lm refers to the most recently awakened LevelManager.
		lm = this;
		// Without levelsData, the values set in the Inspector are kept as they are.
		if(levelsData != null)
		{
			int currentLevel = GameManager.gm.currentLevel;
			level = levelsData.GetLevel(currentLevel).level;
			moves = levelsData.GetLevel(currentLevel).moves;					
			time = levelsData.GetLevel(currentLevel).time;
			resultTarget = levelsData.GetLevel(currentLevel).resultTarget;
			numberObjectives = levelsData.GetLevel(currentLevel).numberObjectives;
			objectsToDrop = levelsData.GetLevel(currentLevel).objectsToDrop;
			cubesBetweenDrop = levelsData.GetLevel(currentLevel).cubesBetweenDrop;
			objectsToDestroy = levelsData.GetLevel(currentLevel).objectsToDestroy;
			useObjectsDestroy = levelsData.GetLevel(currentLevel).useObjectsDestroy;

			newAccount = levelsData.GetLevel(currentLevel).newAccount;
			isNewAccount = levelsData.GetLevel(currentLevel).isNewAccount;

			starsValue = levelsData.GetLevel(currentLevel).starsValue;

			// Child i of the editor panel takes cubesEditor[i], so the panel cannot have more
			// children than that array holds.
			for(int i = 0; i < cubesEditorPanel.childCount; i++)
				cubesEditorPanel.GetChild(i).GetComponent<CubeEditorScript>().type = levelsData.GetLevel(currentLevel).cubesEditor[i];
		}
		objectsToDropInitial = objectsToDrop;

		// The count always comes from the target array, overriding any loaded numberObjectives.
		numberObjectives = resultTarget.Length;
		if(numberObjectives > 0)
		{
			useResultTarget = true;
			missions.Add(1);
		}
		else
		{
			useResultTarget = false;
		}
		// The multiplier label shows only for two or more targets; for example, 3 targets displays
		// 3x.
		if(numberObjectives > 1)
		{
			textNumberObjectives.text = numberObjectives.ToString() + "x";
		}
		else
			textNumberObjectives.gameObject.SetActive(false);

		// The destroy goal is recounted from the layout, with each cell of type 5, 6 or 7 adding
		// one.
		objectsToDestroy = 0;
		for(int i = 0; i < cubesEditorPanel.childCount; i++)
		{
			if(cubesEditorPanel.GetChild(i).GetComponent<CubeEditorScript>().type >= 5 && cubesEditorPanel.GetChild(i).GetComponent<CubeEditorScript>().type <= 7)
			{
				objectsToDestroy++;
			}
		}
		if(useObjectsDestroy)
		{
			missions.Add(2);
		}
		
		

		if(objectsToDrop > 0)
		{
			missions.Add(3);
		}
		
		coroutineTime = null;
		// starsValue must hold at least three thresholds, one per star label.
		for(int i = 0; i < 3; i++)
		{
			startsText[i].text = starsValue[i].ToString();
		}
		remainingStars = 3;
		
	}
	public void StartLevel()
	{
		// The timer runs only when the level has a positive time limit.
		if(time > 0)
			coroutineTime = StartCoroutine(CountTime());
		
	}
	public void UpdateMoves()
	{
		moves--;
		// From 5 moves left the counter pulses; each further call starts another pulse coroutine
		// with the same formula.
		if(moves < 6)
		{
			StartCoroutine(AlertMovesText());
			if(moves == 1)
			{
				restamText.text = "Resta";
				jogadasText.text = "jogada";
			}
		}
		// starsValue is read in ascending order. With {5, 10, 15}, reaching 14 moves dims star 3,
		// 9 dims star 2 and 4 dims star 1. At 3 moves the lower bound fails first, so index -1 is
		// never read.
		if(moves <= starsValue[2] && moves >= starsValue[0] - 1 && moves == starsValue[remainingStars - 1] - 1)
		{
			starsSprite[remainingStars - 1].color = new Color(1, 1, 1, 0.4f);
			startsText[remainingStars - 1].color = new Color(0, 0, 0, 1);
			remainingStars--;
		}
		textMoves.GetComponent<Text>().text = moves.ToString();
		// When result targets exist, the zero-move check is left to the other report methods.
		if(!useResultTarget && moves == 0)
		{
			StartCoroutine(VerifyGameOver());
		}
	}
	/// <summary>
	/// Applies one finished result to the current target, working from the end of resultTarget
	/// toward index 0. Returns 0 when no target was met or the level has none, 2 when a target was
	/// met and more remain, and 1 when the last one was met.
	/// </summary>
	public int UpdateResultTarget(int value)
	{
		if(useResultTarget)
		{
			CubesManager.cm.sum = 0;
			// Each call lowers quantAccounts, the count that VerifyGameOver waits to reach zero.
			CubesManager.cm.quantAccounts--;
			// Positive targets count down and others count up, so target 5 given results 8 then 3
			// goes 5, -3, 0.
			if(resultTarget[numberObjectives - 1] > 0)
			{
				resultTarget[numberObjectives - 1] = resultTarget[numberObjectives - 1] - value;
			}
			else
			{
				resultTarget[numberObjectives - 1] = resultTarget[numberObjectives - 1] + value;
			}

			if(resultTarget[numberObjectives - 1] == 0)
			{
				numberObjectives--;
				if(numberObjectives == 0)
				{
					if(coroutineTime != null)
						StopCoroutine(coroutineTime);
					
					verifyMissions(1);
					// Targets are met from the last index down, so resultTarget[0] is 0 here.
					textResultTarget.GetComponent<Text>().text = resultTarget[0].ToString();
					
					return 1;
				}
				else
				{
					if(moves == 0)
					{
						StartCoroutine(VerifyGameOver());
						
					}
					if(numberObjectives > 1)
					{
						textNumberObjectives.text = numberObjectives.ToString() + "x";
					}
					else
						textNumberObjectives.gameObject.SetActive(false);
					
					StartCoroutine(NewNumberTargetText());
					
					return 2;
				}
			}
			else
			{
				if(moves == 0)
				{
					StartCoroutine(VerifyGameOver());
					textMovesAnim.Play("alert");
				}
				// A negative remainder means the result overshot, and it is shown in bold italic.
				if(resultTarget[numberObjectives - 1] < 0)
				{
					textResultTarget.GetComponent<Text>().fontStyle = FontStyle.BoldAndItalic;
				}
				textResultTarget.GetComponent<Text>().text = resultTarget[numberObjectives - 1].ToString();
			}
		}
		return 0;
	}
	public void UpdateObjectsToDrop()
	{
		// The pre-increment and the equality test clear mission 3 only on the drop that reaches
		// the goal exactly.
		if((++objectsDroped) == objectsToDropInitial)
		{
			verifyMissions(3);
		}
		dropText.text = (objectsToDropInitial - objectsDroped).ToString();
		if(moves == 0)
		{
			StartCoroutine(VerifyGameOver());
		}
	}
	public void UpdateObjectsToDestroy()
	{
		if(useObjectsDestroy)
		{
			// Reaching zero or below closes mission 2; List.Remove simply returns false once the
			// id is gone.
			if((--objectsToDestroy) <= 0)
				verifyMissions(2);
			

			destroyText.text = objectsToDestroy.ToString();

			if(moves == 0)
			{
				StartCoroutine(VerifyGameOver());
			}
		}
	}
	IEnumerator CountTime()
	{
		
		// WaitForSeconds uses scaled time, so SetTimeScale(0) freezes this countdown; each pass
		// removes one second.
		while(time > 0)
		{
			yield return new WaitForSeconds(1);
			time--;
			textTime.GetComponent<Text>().text = time.ToString();
			if(time < 10)
			{
				StartCoroutine(AlertTimeText());
			}
			// Applies the same star rule as UpdateMoves, using seconds left instead of moves.
			if(time <= starsValue[2] && time >= starsValue[0] - 1 && time == starsValue[remainingStars - 1] - 1)
			{
				starsSprite[remainingStars - 1].color = new Color(1, 1, 1, 0.5f);
				startsText[remainingStars - 1].color = new Color(0, 86f / 255f, 86f / 255f, 1);
				remainingStars--;
			}
		}
		StartCoroutine(VerifyGameOver());
	}
	IEnumerator AlertMovesText()
	{
		while(moves > 0)
		{
			// PingPong runs from 0 to 32, so the size pulses between 52 and 84 and keeps its last
			// value once moves reach 0.
			textMoves.GetComponent<Text>().fontSize = 52 + (int)Mathf.PingPong(50 * Time.time, 32);
			yield return null;
		}
	}
	IEnumerator AlertTimeText()
	{
		while(time > 0)
		{
			textTime.GetComponent<Text>().fontSize = 52 + (int)Mathf.PingPong(60 * Time.time, 32);
			yield return null;
		}
	}
	IEnumerator NewNumberTargetText()
	{
		// Shrinks the size from 130 to 80 by 2 per frame, which takes 25 frames.
		textResultTarget.GetComponent<Text>().fontSize = 130;
		while(textResultTarget.GetComponent<Text>().fontSize > 80)
		{
			textResultTarget.GetComponent<Text>().fontSize = textResultTarget.GetComponent<Text>().fontSize - 2;
			yield return null;
		}
		textResultTarget.GetComponent<Text>().fontSize = 80;
	}
	public void ReloadLevel()
	{
		// An index of -1 makes ChangeLevel reload the active scene.
		StartCoroutine(ChangeLevel(-1));
	}
	public void NextLevel()
	{
		// currentLevel advances to level + 1 only while it is below the number of levels.
		if(GameManager.gm.currentLevel < levelsData.levels.Length)
		{
			GameManager.gm.currentLevel = level + 1;
		}
		// Levels 50 and 74 go to their named scenes first. Levels 1 to count-1 load build index 3,
		// and the last level loads End. Any other level number loads nothing.
		if(level == 50)
		{
			StartCoroutine(ChangeLevel("SceneHowToBrick"));
		}
		else if(level == 74)
		{
			StartCoroutine(ChangeLevel("SceneHowToPi"));
		}
		else if((level >= 1) && (level <= (levelsData.levels.Length - 1)))
		{
			StartCoroutine(ChangeLevel(3));
		}
		else if(level == levelsData.levels.Length)
		{
			StartCoroutine(ChangeLevel("End"));
		}
	}
	public void LoadLevel(int index)
	{
		StartCoroutine(ChangeLevel(index));
	}
	IEnumerator ChangeLevel(int index)
	{
		
		CanvasCloseScreen.SetActive(true);
		CanvasCloseScreenScript ccss = CanvasCloseScreen.GetComponent<CanvasCloseScreenScript>();
		// isDone is polled once per frame, and the scene is replaced only after the close screen
		// reports done.
		while(!ccss.isDone)
		{
			yield return null;
		}
		if(index < 0)
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		else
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
	public void SetTimeScale(int speed)
	{
		Time.timeScale = speed;
		// Only speeds 0 and 1 change canPlay; other speeds rescale time and keep the current play
		// state.
		if(speed == 0)
		{
			CubesManager.cm.canPlay = false;
		}
		else if(speed == 1)
		{
			CubesManager.cm.canPlay = true;
		}
	}
	void verifyMissions(int mission)
	{
		// When this removal empties the list, the timer stops and the end-level canvas is shown.
		missions.Remove(mission);
		if(missions.Count == 0)
		{
			if(coroutineTime != null)
				StopCoroutine(coroutineTime);
			CanvasEndLevel.SetActive(true);
		}
	}
	IEnumerator VerifyGameOver()
	{
		// With a single target, the check waits until quantAccounts reaches 0, so a result still
		// counted can meet the target before defeat is decided.
		if(resultTarget.Length == 1)
		{
			while(CubesManager.cm.quantAccounts > 0)
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
			// The target was met, so this check ends without a game over.
			if(resultTarget[0] == 0)
			{
				yield break;
			}
		}
		
		// A level whose missions are all done is won, even on its last move or second.
		if(missions.Count > 0)
			CanvasGameOver.SetActive(true);
		
		
	}
}
