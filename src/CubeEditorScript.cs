/*
 * Runs in edit mode and shows types[type] on img whenever an inspector value changes. Because type
 * can be up to 9, types needs ten sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CubeEditorScript : MonoBehaviour
{
    public Sprite[] types;
    [Range(0,9)]
    public int type;
    public Image img;

    public void OnValidate()
    {
        img.sprite = types[type];
    }
}
