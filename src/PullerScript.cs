/*
 * Pulls Cube or Drop colliders inside the trigger toward destiny each physics step and snaps them
 * onto it on exit.
 */
using UnityEngine;

public class PullerScript : MonoBehaviour {

	public Transform destiny; //Na posição de baixo

	void OnTriggerStay2D(Collider2D other) {
		if(other.CompareTag("Cube") || other.CompareTag("Drop")){
			other.transform.position = Vector3.Lerp(other.transform.position, destiny.position, 40 * Time.deltaTime);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if(other.CompareTag("Cube") || other.CompareTag("Drop")){
			other.transform.position = destiny.position;
		}
	}
}
