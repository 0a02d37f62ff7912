/*
 * Blocks play on the cube board while this object is active and allows it again when the object is
 * disabled.
 */
using UnityEngine;

public class HowToScript : MonoBehaviour
{
	void OnEnable()
	{
		CubesManager.cm.canPlay = false;
	}
	void OnDisable()
	{
		CubesManager.cm.canPlay = true;
	}
}
