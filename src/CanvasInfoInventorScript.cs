/*
 * Small setters that let other code fill an inventor panel's avatar image, name label and info
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasInfoInventorScript : MonoBehaviour
{
    public Image avatar;
    public Text inventorNameText;
    public Text infoText;

    public void SetAvatar(Sprite avatar) {
        this.avatar.sprite = avatar;
    }

    public void SetInventorName(string name) {
        inventorNameText.text = name;
    }

    public void SetInfoText(string info) {
        infoText.text = info;
    }
}
