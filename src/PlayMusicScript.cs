/*
 * Asks AudioManager to fade out the track numbered by GameManager's music value.
 */
using UnityEngine;

public class PlayMusicScript : MonoBehaviour
{
	public void Stop()
	{
		AudioManager.am.FadeOut(GameManager.gm.music);
	}
}
