/*
 * Resizes the editor board for a square grid of the given size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelEditorScript : MonoBehaviour
{
	public Transform panelBlocks;
	public GridLayoutGroup grid;
	/// <summary>
	/// The panel needs 81 children; for example, dimension 4 shows children 0-15, hides 16-80 and
	/// sets 4 grid columns.
	/// </summary>
	public void AdjustLevel(int dimension)
	{
		int cubes = dimension * dimension;
		for(int i = 0; i < cubes; i++)
		{
			panelBlocks.GetChild(i).gameObject.SetActive(true);
		}
		for(int i = cubes; i < 81; i++)
		{
			panelBlocks.GetChild(i).gameObject.SetActive(false);
		}
		grid.constraintCount = dimension;
	}
}
