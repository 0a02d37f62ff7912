/*
 * Keeps one persistent frame counter. Update counts frames, and GetFPS shows the count every
 * second and resets it, giving frames per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasFPSScript : MonoBehaviour
{
    public Text textFPS;
    private int frames;
    private static CanvasFPSScript cfs;

    private void Awake()
    {
        if (cfs == null)
        {
            cfs = this;
        }
        else
        {
            // A later copy destroys its own GameObject, so only the first instance counts.
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        frames = 0;
        StartCoroutine(GetFPS());
    }

    private void Update()
    {
        frames += 1;
    }

    private IEnumerator GetFPS()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            textFPS.text = frames.ToString();
            frames = 0;
        }
    }
}
