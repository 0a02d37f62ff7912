/*
 * A stacked block whose layers count works as hit points. Its own sprite shows the current layer
 * and its first child shows the layer beneath. Each SetLayers call removes a layer and fades the
 * top sprite, and the last removal notifies LevelManager.lm. SpeedChecker freezes the block once
 * it has stopped moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockScript : MonoBehaviour
{
    public int layers;
    public SpriteRenderer[] blockLevels;

    Rigidbody2D rb2D;

    private void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        StartCoroutine(SpeedChecker());
        // Requires 1 ≤ layers ≤ blockLevels.Length; with layers 3 the block shows blockLevels[2]
        // and the child shows blockLevels[1].
        gameObject.GetComponent<SpriteRenderer>().sprite = blockLevels[layers - 1].sprite;
        if (layers > 1)
        {
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = blockLevels[layers - 2].sprite;
        }
    }

    private IEnumerator SpeedChecker()
    {
        // The first wait lets the body start moving. After it, speed is polled every 0.2 s, and at
        // 0.01 or below the body turns kinematic so physics no longer moves it.
        yield return new WaitForSeconds(0.25f);
        while (rb2D.velocity.magnitude > 0.01f)
        {
            yield return new WaitForSeconds(0.2f);
        }
        rb2D.bodyType = RigidbodyType2D.Kinematic;
    }

    public void SetLayers()
    {
        // Decrements before the check; reaching 0 tells LevelManager, once, and removes the block.
        if(--layers == 0)
        {
            LevelManager.lm.UpdateObjectsToDestroy();
            Destroy(gameObject);
        }
        else
        {
            StartCoroutine(ChangeLayer());
        }
    }

    private IEnumerator ChangeLayer()
    {
        // Alpha drops 0.05 every 0.025 s, so a fully opaque sprite fades in about 20 steps,
        // roughly 0.5 s.
        while (GetComponent<SpriteRenderer>().color.a > 0.00f)
        {
            GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, GetComponent<SpriteRenderer>().color.a - 0.05f);
            yield return new WaitForSeconds(0.025f);
        }
        
        if (layers > 1)
        {
            GetComponent<SpriteRenderer>().sprite = blockLevels[layers - 1].sprite;//muda o sprite de cima pro sprite de baixo
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1.0f);
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = blockLevels[layers - 2].sprite;//muda o sprite do filho pro de baixo
        }
        else
        {
            // With one layer left the top sprite stays transparent, and only the child, now
            // blockLevels[0], is visible.
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = blockLevels[0].sprite;//muda o sprite do filho pro de baixo
        }
    }
}
