/*
 * Moves the object toward target at 2 units per second every frame. Init must set target before
 * the first Update. signal and value are only stored here.
 */
using UnityEngine;

public class CubeTransfer1Script : MonoBehaviour
{
    Rigidbody2D rb2D;
    public int signal;
    public Transform target;
    public int value;

    void Start () {
        rb2D = gameObject.GetComponent<Rigidbody2D>();
	}

    public void Init(int s, Transform t, int v)
    {
        signal = s;
        target = t;
        value = v;
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, 2f * Time.deltaTime);
    }
}
