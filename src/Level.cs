/// <summary>
/// Serializable level settings copied into LevelManager, namely limits, targets, goals, star
/// thresholds and editor layout; LevelDetail is a smaller all-integer summary.
/// </summary>
[System.Serializable]
public class Level
{
	public int level;
	public int moves;
	public float time;
	public int[] resultTarget;
	public int numberObjectives;
	public int objectsToDrop;
	public int cubesBetweenDrop;
	public int objectsToDestroy;
	public bool useObjectsDestroy;
	/// <summary>
	/// Holds 81 cell types, read by LevelManager in editor-panel child order.
	/// </summary>
	public int[] cubesEditor = new int[81];
	public string newAccount;
	public bool isNewAccount;
	public int[] starsValue;
	public CubesManagerData cubesMan;
}
[System.Serializable]
public class LevelDetail
{
	public int level;
	public int moves;
	public int time;
	public int resultTarget;
	public int numberObjectives;
	public int objectsToDrop;
	public int objectsToDestroy;
}
