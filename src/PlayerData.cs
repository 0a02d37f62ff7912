/*
 * Serializable record of one player's account, progress, audio settings, currencies, skins and
 * power-up counts, so Unity can serialize its public fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PlayerData {
    public int id;
    public string username;
    public string email;
    public string name;
    public string avatar;
    public string tokenKey;
    public int playerDataId;
    public int level;
    public string stars;
    public int musicVolume;
    public int effectsVolume;
    public int gold;
    public int sappire;
    public int currentSkin;
    /// <summary>
    /// Skins, like stars, are held as one string, not as an array.
    /// </summary>
    public string skins;
    public int moreFiveMoves;
    public int changeCubePosition;
    public int destroyCube;
    public string lastUpdate;
    public string resolution;
}
