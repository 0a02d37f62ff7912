/*
 * Mirrors the selection state reported by the CubeScript on the same object into the Animator's
 * "over" bool, so the animation follows selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SunSkinScript : MonoBehaviour {
    Animator anim;
    readonly int overHash = Animator.StringToHash ("over");
    CubeScript cS;

    // Start is called before the first frame update
    void Start () {
        anim = GetComponent<Animator> ();
        cS = GetComponent<CubeScript> ();
        // Needs a CubeScript on this object, since GetComponent returns null without one and
        // subscribing then throws.
        cS.selectedDel += SetSelected;
    }

    void SetSelected(bool selected) {
        anim.SetBool (overHash, selected);
    }
}
