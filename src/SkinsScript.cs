using UnityEngine;

/// <summary>
/// The list of skins in the scene tagged SkinsList, by index as the saved skin index reads it.
/// </summary>
public class SkinsScript : MonoBehaviour
{
    public Skin[] skins;
}
