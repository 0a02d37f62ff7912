/*
 * Turns a Cube's result into a stream of transfer cubes aimed at ptS's transform, but only while
 * LevelManager still has objectives. The earlier results queued in ptS decide the side: a positive
 * sign uses this object's left marker and emitter, anything else uses the right ones. The result
 * is added to ptS after the side is chosen. resultTotal keeps the markers visible until every
 * pending coroutine has spawned its cubes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateCubeTransferScript : MonoBehaviour {
    public GameObject cubeTransfer;
    public Text resultText;
    private SpriteRenderer sr;

    public Transform createCubeTransferRight;
    public Text resultTextRight;
    public SpriteRenderer srRight;
    public PositionTargetScript ptS;
    
    int resultTotal;

    // Use this for initialization
    void Start () {
        sr = GetComponent<SpriteRenderer>();
        sr.enabled = false;
        resultTotal = 0;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Cube"))
        {
            int result = other.GetComponent<CubeScript>().GetResult();
            int signal = 0;
            if(LevelManager.lm.numberObjectives > 0)
            {
                // The side comes from the results before this one, because SetResults runs after
                // it.
                signal = EvaluateSignalResults(ptS.results, LevelManager.lm.resultTarget[LevelManager.lm.numberObjectives-1]);
                StartCoroutine(CreateCube(result, signal));
                ptS.SetResults(result);
            }
        }
    }

    /// <summary>
    /// Moves a running value toward the target, subtracting while it is positive and adding
    /// otherwise. Example: target 6 and queue [2,5] give 4, then -1, so the sign is -1. A final
    /// value of 0 yields +1.
    /// </summary>
    int EvaluateSignalResults(Queue qRes, int lmRes)
    {
        if(qRes.Count > 0)
        {
            foreach(int a in qRes)
            {
                if(lmRes > 0)
                {
                    lmRes -= a;
                }else
                {
                    lmRes += a;
                }
            }
        }
        return (int) Mathf.Sign(lmRes);
    }

    public IEnumerator CreateCube(int result, int signal)
    {
        int rValue = 0;
        resultTotal += result;
        if(signal > 0)
        {
            sr.enabled = true;
            resultText.text = result.ToString();
        }
        else
        {
            srRight.enabled = true;
            resultTextRight.text = result.ToString();
        }
        // The value shows on the marker for 1 s before any cube is spawned.
        yield return new WaitForSeconds(1f);
        while(result > 0)
        {
            // Levels above 575 send the result as a single cube. Lower levels send unit cubes, for
            // example 3 gives three cubes with value 1.
            if(LevelManager.lm.level > 575)
            {
                rValue = result;
            }else
            {
                rValue = 1;
            }
            
            result -= rValue;
            resultTotal -= rValue;
            if(signal > 0)
            {
                GameObject newcube = Instantiate(cubeTransfer, transform.position + new Vector3(signal * 0.7f, 0, 0), transform.rotation);
                newcube.GetComponent<CubeTransfer1Script>().Init(signal, ptS.gameObject.transform, rValue);
                newcube.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = rValue.ToString();
            }else{
                GameObject newcube = Instantiate(cubeTransfer, createCubeTransferRight.position + new Vector3(signal * 0.7f, 0, 0), transform.rotation);
                newcube.GetComponent<CubeTransfer1Script>().Init(signal, ptS.gameObject.transform, rValue);
                newcube.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = rValue.ToString();
            }
            yield return new WaitForSeconds(0.3f);
        }
        // Both markers are cleared only when no spawning is still pending.
        if(resultTotal == 0)
        {
            sr.enabled = false;
            resultText.text = "";
            srRight.enabled = false;
            resultTextRight.text = "";
        }
    }
}
