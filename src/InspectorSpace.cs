/*
 * A component whose Start and Update are empty, so attaching it changes no behaviour.
 */
using UnityEngine;

public class InspectorSpace : MonoBehaviour
{
	void Start()
	{
		
	}
	void Update()
	{
		
	}
}
