/*
 * Fades a CanvasGroup to transparent over time seconds, on Start when atBegin is set or through
 * Init, and afterwards deactivates the object when deactive is true.
 */
using UnityEngine;
using System.Collections;

public class FadeOutScript : MonoBehaviour
{
	public float time;
	public bool deactive;
	public bool atBegin;
    CanvasGroup cg;
	
	void Start()
	{
		cg = gameObject.GetComponent<CanvasGroup>();
		if(cg == null)
			cg = gameObject.AddComponent<CanvasGroup>();
		if(atBegin)
		{
			StartCoroutine(FadeOut());
		}
	}
	public void Init()
	{
		// Coroutines cannot start on an inactive object, so this Init does nothing there.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(FadeOut());
		}
	}
	public void Init(float time, bool deactive)
	{
		this.time = time;
		this.deactive = deactive;
		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut()
	{
		
		// From any positive alpha, the first step sets alpha to just under 1; with time 2 it
		// reaches 0.5 after summed deltaTime of 1.
		float timeNow = time;
		while(cg.alpha > 0)
		{
			
			timeNow -= Time.deltaTime;
			cg.alpha = timeNow / time;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		if(deactive)
			gameObject.SetActive(false);
	}
}
