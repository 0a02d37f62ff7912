/*
 * A puzzle cube that stores its value and code, a computed result, and a selection flag that is
 * reported through selectedDel. After physics settles it may spawn a checker prefab, chosen by
 * code. AddResultTarget flies the cube to a target transform and then destroys it. A cube flagged
 * as last briefly stays there as a kinematic trigger before it goes.
 */
using UnityEngine;
using System.Collections;

public class CubeScript : MonoBehaviour
{
    public enum types {soma = 0, subtracao = 1, divisao = 2, multiplicacao = 3, numero = 4};
    public int value;
    public int typeMenu;
    public int code;

    //Items ajuda
    public string signal;
    public GameObject checker;
    public GameObject checkerInv;

    //Caixa de travar o corte
    public GameObject blockLevel1;
    public GameObject blockLevel2;
    public GameObject blockLevel3;

    Rigidbody2D rb2D;

    bool selected;
    bool lastCube;

    int result;
    public delegate void SelectedDelegate(bool s);
    public SelectedDelegate selectedDel;

    // Use this for initialization
    void Start ()
    {
        selected = false;
        lastCube = false;
        rb2D = GetComponent<Rigidbody2D>();
        StartCoroutine(SpeedChecker());
        // The delegate is cleared in Start, so a handler attached before Start runs is dropped.
        selectedDel = null;
	}

    IEnumerator SpeedChecker()
    {
        yield return new WaitForSeconds(0.25f);

        while(rb2D.velocity.magnitude > 0.01f)
        {
            yield return new WaitForSeconds(0.2f);
        }
        // Only codes 3 and 4 spawn anything: checker for 3, checkerInv for 4.
        if(code > 1)
        {
            switch(code)
            {
                case 3:
                    Instantiate(checker, transform.position, transform.rotation);
                    break;

                case 4:
                    Instantiate(checkerInv, transform.position, transform.rotation);
                    break;
            }
        }
    }

    public void SetLastCube(bool lc)
    {
        lastCube = lc;
    }

    public bool GetLastCube()
    {
        return lastCube;
    }

    public void SetResult(int r)
    {
        result = r;
    }

    public int GetResult()
    {
        return result;
    }

    public void SetSelected(bool s)
    {
        selected = s;
        if(selectedDel != null)
        {
            selectedDel(selected);
        }
    }

    public bool GetSelected()
    {
        return selected;
    }

    public IEnumerator AddResultTarget(Transform endPos)
    {
        Vector3 startPos = transform.position;
        float startTime = Time.time;
        float distance = Vector3.Distance(startPos, endPos.position);

        // Physics and the collider are switched off so the cube can fly through others without
        // collisions.
        GetComponent<Rigidbody2D>().simulated = false;
        GetComponent<BoxCollider2D>().enabled = false;

        // Draws the cube on top during flight, with its child canvas one order higher so its text
        // stays above the sprite.
        GetComponent<SpriteRenderer>().sortingOrder = 1;
        if(transform.childCount > 0 && transform.GetChild(0).gameObject.GetComponent<Canvas>())
        {
            transform.GetChild(0).gameObject.GetComponent<Canvas>().sortingOrder = 2;
        }

        while(Vector3.Distance(transform.position, endPos.position) > 0.05f)
        {
            // The lerp fraction grows by 20/distance per second, so the flight takes distance/20
            // seconds. For example, a distance of 4 takes 0.2 s. The end position is read again on
            // every step.
            float speed = (Time.time - startTime) * 20 / distance;
            transform.position = Vector3.Lerp(startPos, endPos.position, speed);
            yield return new WaitForSeconds(0.0166f);
        }
        // Destroy takes effect at the end of the frame, so the lines below still run for non-last
        // cubes.
        if(!lastCube)
        {
            Destroy(gameObject);
        }
        
        // A last cube turns into a kinematic trigger at the destination and is removed 0.2 s
        // later.
        GetComponent<BoxCollider2D>().isTrigger = true;

        GetComponent<BoxCollider2D>().enabled = true;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        GetComponent<Rigidbody2D>().simulated = true;

        Destroy(gameObject, 0.2f);
    }
}
