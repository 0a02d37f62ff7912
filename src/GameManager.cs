/*
 * Keeps player progress, currency, skins, help item counts and music choice in one instance that
 * survives scene loads, reached through gm. Init waits until PlayerAccount exists and has a token
 * key, then copies the account values. It then waits for AudioManager before applying volumes and
 * filling the skin and help arrays.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public bool firstTime;
	public int level;
	public int currentLevel;
    public int difficulty;
	public int music;
	public int[] quantHelpItens;
	public bool[] enabledHelpItens;
	public int gold;
	public int sappire;

	public int indiceSkin;
	public Skin currentSkin;
	public bool[] enabledSkins;
	public static GameManager gm;

	void Awake()
    {
        // The first instance registers itself and loads data; any later copy destroys its own
        // object.
        if(gm == null)
        {
            gm = this;
            StartCoroutine(Init());
        }
        else
        {
            Destroy(this.gameObject);
        }     
		DontDestroyOnLoad(this.gameObject);
    }
	IEnumerator Init()
	{
		while(!PlayerAccount.pa)
			yield return null;
		while(string.IsNullOrEmpty(PlayerAccount.pa.pd.tokenKey))
			yield return null;
		level = PlayerAccount.pa.pd.level;
		gold = PlayerAccount.pa.pd.gold;
		sappire = PlayerAccount.pa.pd.sappire;
		indiceSkin = PlayerAccount.pa.pd.currentSkin;
		while(!AudioManager.am)
			yield return null;
		// Saved volumes are percentages, so 80 becomes 0.8.
		AudioManager.am.SetMusicVolume(PlayerAccount.pa.pd.musicVolume / 100f);
		AudioManager.am.SetEffectsVolume(PlayerAccount.pa.pd.effectsVolume / 100f);
		
		currentSkin = GameObject.FindGameObjectWithTag("SkinsList").GetComponent<SkinsScript>().skins[indiceSkin];
		// Each character of the skins string marks one skin, '1' meaning enabled, so enabledSkins
		// needs at least that many slots.
		for(int i = 0; i < PlayerAccount.pa.pd.skins.Length; i++)
			enabledSkins[i] = PlayerAccount.pa.pd.skins[i] == '1';

		quantHelpItens[0] = PlayerAccount.pa.pd.moreFiveMoves;
		quantHelpItens[1] = PlayerAccount.pa.pd.changeCubePosition;
		quantHelpItens[2] = PlayerAccount.pa.pd.destroyCube;

	}
	/// <summary>
	/// Cycles 1, 2, 3, then back to 1; a starting value of 0 gives 1.
	/// </summary>
	public int SetMusic()
	{
		music = music + 1;
		if(music > 3)
			music = 1;
		return music;
	}
}
