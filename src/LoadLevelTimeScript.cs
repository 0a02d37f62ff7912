/*
 * After time seconds, loads the scene at build index level; the frame rate is first set to the
 * platform default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelTimeScript : MonoBehaviour
{
	public int time;
	public int level;
	void Start()
	{
		Application.targetFrameRate = -1;
		Invoke("LoadLevel", time);
	}
	void LoadLevel()
	{
		SceneManager.LoadScene(level);
	}
}
