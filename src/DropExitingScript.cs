/*
 * When this body collides with a BaseLevel-tagged object, it becomes a trigger with gravity scale
 * 0.5 and counts as one dropped object.
 */
using UnityEngine;

public class DropExitingScript : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D other)
	{
		if(other.gameObject.CompareTag("BaseLevel"))
		{
			GetComponent<BoxCollider2D>().isTrigger = true;
			GetComponent<Rigidbody2D>().gravityScale = 0.5f;
			LevelManager.lm.UpdateObjectsToDrop();
		}
	}
}
