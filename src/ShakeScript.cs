/*
 * Swings the object to and fro about its z axis each frame and puts its rotation back to zero when
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShakeScript : MonoBehaviour {

    private void Update() {
        // PingPong runs from 0 to 50 and back at 70 per second, so subtracting 25 swings the angle
        // between -25 and +25 degrees.
        transform.localRotation = Quaternion.Euler(0, 0, Mathf.PingPong(Time.time * 70f, 50f) - 25f);
    }

    private void OnDestroy() {
        transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
}
