/*
 * Fades a CanvasGroup from transparent to opaque over time seconds. The fade runs on Start when
 * atBegin is set, or when either Init is called, and a CanvasGroup is added if the object has
 * none.
 */
using UnityEngine;
using System.Collections;

public class FadeInScript : MonoBehaviour
{
	public float time;
	public bool active;
	public bool atBegin;
    CanvasGroup cg;
	
	void Start()
	{
		cg = gameObject.GetComponent<CanvasGroup>();
        if(cg == null)
            cg = gameObject.AddComponent<CanvasGroup>();
		if(atBegin)
		{
			cg.alpha = 0;
			StartCoroutine(FadeIn());
		}
	}
	public void Init()
	{
		// With active false, Init neither activates the object nor looks up the group, so it
		// depends on Start having already set cg.
		if(active)
		{
			gameObject.SetActive(true);
			cg = gameObject.GetComponent<CanvasGroup>();
			if(cg == null)
				cg = gameObject.AddComponent<CanvasGroup>();
		}
		cg.alpha = 0;
		StartCoroutine(FadeIn());
	}
	public void Init(float time, bool active)
	{
        this.time = time;
        this.active = active;
        if(active)
		{
			gameObject.SetActive(true);
			cg = gameObject.GetComponent<CanvasGroup>();
			if(cg == null)
				cg = gameObject.AddComponent<CanvasGroup>();
		}
		cg.alpha = 0;
		StartCoroutine(FadeIn());
	}

	IEnumerator FadeIn()
	{
		float timeNow = 0;
		while(cg.alpha < 1)
		{
			timeNow += Time.deltaTime;
			// Alpha is the summed deltaTime divided by time, so with time 2 it reaches 0.5 once
			// the sum reaches 1, and the loop ends at alpha 1.
			cg.alpha = timeNow / time;
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
}
