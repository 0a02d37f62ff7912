/*
 * Makes the Button on this object interactable once the public time delay, in seconds, has passed
 * after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateInteractableScript : MonoBehaviour {

    public float time = 0;
    Button button;
    // Start is called before the first frame update
    void Start() {
        button = GetComponent<Button> ();
        StartCoroutine (UpdateInteractable());
    }

    IEnumerator UpdateInteractable() {
        // Even with time at 0 the coroutine resumes on a later frame, so the change is never made
        // within Start itself.
        yield return new WaitForSeconds(time);
        button.interactable = true;
    }
}
