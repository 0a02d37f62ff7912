/*
 * Keeps the first instance alive across scene loads and destroys later copies; Start asks
 * AudioManager to play the level-list song.
 */
using UnityEngine;

public class MusicPlayerScript : MonoBehaviour
{
	public static MusicPlayerScript mps;

	void Awake()
    {
        if(mps == null)
        {
            mps = this;
        }
		else
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }
	void Start()
	{
		AudioManager.am.PlayMusic(Songs.LevelList);
	}
}
