/*
 * Each time this object is enabled, it fades its Image in by 0.1 alpha per step and holds it for
 * two seconds. It then clears the first child's text, fades out by 0.05 per step and deactivates
 * itself, so the next enable runs the cycle again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ErrorMessageScript : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine(ShowPanel());
	}
	IEnumerator ShowPanel()
	{
		Image sr = this.gameObject.GetComponent<Image>();
		while(sr.color.a < 1)
		{
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a + 0.1f);
			yield return new WaitForSeconds(0.005f);
		}
		yield return new WaitForSeconds(2);
		StartCoroutine(HidePanel());
	}
	IEnumerator HidePanel()
	{
		Image sr = this.gameObject.GetComponent<Image>();
		transform.GetChild(0).GetComponent<Text>().text = "";
		while(sr.color.a > 0)
		{
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a - 0.05f);
			yield return new WaitForSeconds(0.05f);
		}
		this.gameObject.SetActive(false);
	}
}
