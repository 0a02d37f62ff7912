/*
 * Lets the body settle, checking speed every 0.2 s after a first 0.25 s wait. Once it is nearly
 * still it removes the first child and makes the body kinematic, so physics no longer moves it.
 */
using UnityEngine;
using System.Collections;

public class CubeEmptyScript : MonoBehaviour
{
    Rigidbody2D rb2D;

	void Start ()
    {
        rb2D = GetComponent<Rigidbody2D>();
        StartCoroutine(SpeedChecker());
	}

    IEnumerator SpeedChecker()
    {
        // The first wait gives the body time to start moving, so zero speed at spawn isn't taken
        // as settled.
        yield return new WaitForSeconds(0.25f);

        while(rb2D.velocity.magnitude > 0.01f)
        {
            yield return new WaitForSeconds(0.2f);
        }
        if(transform.childCount > 0)
        {
            Destroy(transform.GetChild(0).gameObject);
        }
        rb2D.bodyType = RigidbodyType2D.Kinematic;
    }
}
