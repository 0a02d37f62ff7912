/*
 * When an object carrying the configured tag enters this trigger, it restarts the liquid's Move
 * coroutine with that object's signal and destroys the object.
 */
using UnityEngine;

public class DestinationScript : MonoBehaviour
{
	public string tag;
	public VaccineLiquidScript vlS;
	Coroutine moveCoroutine;
	void Start()
	{
		moveCoroutine = null;
	}
	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.CompareTag(tag))
		{
			// Stopping the earlier Move first means only the newest signal keeps driving the
			// liquid.
			if(moveCoroutine != null)
				StopCoroutine(moveCoroutine);
			moveCoroutine = StartCoroutine(vlS.Move(other.gameObject.GetComponent<CubeTransfer1Script>().signal));
			Destroy(other.gameObject);
		}
	}
}
