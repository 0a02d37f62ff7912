/*
 * Groups a background sprite, cube objects and a material assigned in the Inspector.
 */
using UnityEngine;

public class Skin : MonoBehaviour {
    public Sprite background;
    public GameObject[] cubes;    
    public Material cubeTransferColor;
}
