/*
 * Lowers GameManager's level by one when this object starts.
 */
using UnityEngine;

public class EndLevelScript : MonoBehaviour
{
	void Start()
	{
		GameManager.gm.level--;
	}
}
