/*
 * Moves a random digit 1-9 or operator sign from origin toward destiny at 30 units per second.
 * Every 0.2 seconds it checks for arrival and, once arrived, jumps back to origin with a new
 * symbol and size.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NumberBackgroundScript : MonoBehaviour
{
	public Transform origin;
	public Transform destiny;
	Transform tf;
	Text txt;
	int speed;
	string[] signals = {"+", "-", "x", "÷"};
	
	void Start()
	{
		tf = GetComponent<Transform>();
		txt = GetComponent<Text>();
		speed = 30;
		// Integer Random.Range excludes its maximum, so Range(1, 3) is a coin flip between 1 and
		// 2, digits run 1-9 and sign indices run 0-3.
		if(Random.Range(1, 3) == 1)
			txt.text = Random.Range(1, 10).ToString();
		else
			txt.text = signals[Random.Range(0, 4)];
		
		// Range(1, 9) yields 1 to 8, so the font size is one of 80, 90 and so on up to 150.
		txt.fontSize = 70 + Random.Range(1,9) * 10;
		StartCoroutine(VerifyDistance());
	}
	void Update()
	{
		tf.position = Vector3.MoveTowards(tf.position, destiny.position, Time.deltaTime * speed);
	}
	IEnumerator VerifyDistance()
	{
		while(true)
		{
			// MoveTowards lands exactly on the target without overshooting, so a distance of 0 is
			// reached.
			if(Vector3.Distance(tf.position, destiny.position) <= 0)
			{
				tf.position = origin.position;
				if(Random.Range(1, 3) == 1)
					txt.text = Random.Range(1, 10).ToString();
				else
					txt.text = signals[Random.Range(0, 4)];
				txt.fontSize = 70 + Random.Range(1,9) * 10;
			}
			yield return new WaitForSeconds(0.2f);
		}

	}
}
