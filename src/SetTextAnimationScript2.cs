using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class SetTextAnimationScript2 : MonoBehaviour {

	public Text[] t;
	private int index;

	//Eh chamado via animacao
	public void __SetIndex(int i){
		index = i;
	}

	//Eh chamado via animacao
	public void __SetText(string text){
		t[index].text = text;
	}
}
