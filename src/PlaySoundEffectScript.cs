/*
 * Plays the sound effect picked by casting an integer to the Effects enum.
 */
using UnityEngine;

public class PlaySoundEffectScript : MonoBehaviour
{
	public void Play(int effect)
	{
		AudioManager.am.PlayEffect((Effects)effect);
	}
}
