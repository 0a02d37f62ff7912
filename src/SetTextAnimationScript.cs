/*
 * Sets the assigned UI Text to the given string; t must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class SetTextAnimationScript : MonoBehaviour {

	public Text t;

	//Eh chamado via animacao
	public void SetText(string text){
		t.text = text;
	}
}
