/*
 * Sets this object's Text; SetText works only after Start has cached the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovesTextHowTo : MonoBehaviour
{
    Text movesText;

    void Start()
    {
        movesText = GetComponent<Text>();
    }

    public void SetText(string text)
    {
        movesText.text = text;
    }
}
