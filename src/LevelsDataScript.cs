/*
 * Maps a level number to its entry at index level minus adjust.
 */
using UnityEngine;

public class LevelsDataScript : MonoBehaviour
{
	public int adjust;
	public Level[] levels;


	public Level GetLevel(int level)
	{
		return levels[level - adjust];
	}
}
