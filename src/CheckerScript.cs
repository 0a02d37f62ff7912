/*
 * Counts the Cube and Drop colliders inside its trigger and disables the puller's BoxCollider2D
 * while any are present. When the count drops to zero it waits 0.3 s and re-enables the puller
 * only if the area is still empty.
 */
using UnityEngine;
using System.Collections;

public class CheckerScript : MonoBehaviour
{
    public GameObject puller;
    int numCollisions;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Cube") || other.CompareTag("Drop"))
        {
            numCollisions++;
            if(numCollisions > 0)
            {
                puller.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }
    
    void OnTriggerExit2D(Collider2D other)
    {
        if(other.CompareTag("Cube") || other.CompareTag("Drop"))
        {
            numCollisions--;
            // Clamps the count so extra exits can't push it below zero.
            if(numCollisions < 0)
            {
                numCollisions = 0;
            }
            if(numCollisions == 0)
            {
                StartCoroutine(VerifySituation());
            }
        }
    }

    IEnumerator VerifySituation()
    {
        yield return new WaitForSeconds(0.3f);
        // Rechecks after the delay, because something may have entered in the meantime.
        if(numCollisions <= 0)
        {
            puller.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    public void SetNumCollisions(int value)
    {
        numCollisions = value;
    }
}
