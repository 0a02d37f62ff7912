/*
 * Loads a scene by build index or by name, first activating the close-screen canvas and waiting
 * for its isDone flag. QuitGame closes the application.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class LoadLevelScript : MonoBehaviour
{
	public GameObject CanvasCloseScreen;
	public void LoadLevel(int level)
	{
		StartCoroutine(ChangeLevel(level));
	}
	IEnumerator ChangeLevel(int index)
	{
		CanvasCloseScreen.SetActive(true);
		CanvasCloseScreenScript ccss = CanvasCloseScreen.GetComponent<CanvasCloseScreenScript>();
		// Polled each frame so the close screen reports done before the current scene is replaced.
		while(!ccss.isDone)
		{
			yield return null;
		}
		SceneManager.LoadScene(index);
	}
	public void LoadLevel(string name)
	{
		StartCoroutine(ChangeLevel(name));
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
	/// <summary>
	/// Application.Quit has no effect while running inside the Unity editor.
	/// </summary>
	public void QuitGame()
	{
		Application.Quit();
	}
}
