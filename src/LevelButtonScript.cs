/*
 * Copies one level button's figures into the shared start-level canvas and then shows that canvas.
 */
using UnityEngine;

public class LevelButtonScript : MonoBehaviour
{
	public int level;
	public int moves;
	public int time;
	public int resultTarget;
	public int numberObjectives;
	public int objectsToDrop;
	public int ObjectsToDestroy;
	/// <summary>
	/// All seven fields are assigned before ShowCanvas runs; ObjectsToDestroy feeds
	/// objectsToDestroy.
	/// </summary>
	public void SetDataCanvasStartLevel()
	{
		CanvasStartLevelScript.csls.level = level;
		CanvasStartLevelScript.csls.moves = moves;
		CanvasStartLevelScript.csls.time = time;
		CanvasStartLevelScript.csls.resultTarget = resultTarget;
		CanvasStartLevelScript.csls.numberObjectives = numberObjectives;
		CanvasStartLevelScript.csls.objectsToDrop = objectsToDrop;
		CanvasStartLevelScript.csls.objectsToDestroy = ObjectsToDestroy;
		CanvasStartLevelScript.csls.ShowCanvas();
	}
}
