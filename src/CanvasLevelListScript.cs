/*
 * Level map screen. On start it scrolls the path image to the player's current level and shows the
 * gold and sappire totals. Each buy button adds 50 to one currency, refreshes its label and sends
 * the new total as JSON.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLevelListScript : MonoBehaviour
{
    public Transform pathImage;
    private RectTransform pathImageRT;

    public GameObject canvasCloseScreen;

    public Text goldText;
    public Text sappireText;

    private void Start()
    {
        int currentLevel = GameManager.gm.level;
        pathImageRT = pathImage.GetComponent<RectTransform>();
        // Child 0 is skipped, and every other child must carry a LevelButtonScript. Setting y to
        // minus the matching button's local y brings that button to the path's origin; a button at
        // y 1200 puts the path at -1200. With no match, the position is unchanged.
        for (int i = 1; i < pathImage.childCount; i++)
        {
            if (pathImage.GetChild(i).GetComponent<LevelButtonScript>().level == currentLevel)
            {
                pathImageRT.localPosition = new Vector3(pathImageRT.localPosition.x,
                    -pathImage.GetChild(i).GetComponent<RectTransform>().localPosition.y,
                    pathImageRT.localPosition.z);
            }
        }

        goldText.text = GameManager.gm.gold.ToString();
        sappireText.text = GameManager.gm.sappire.ToString();
    }

    public void BuyGold()
    {
        GameManager.gm.gold += 50;
        goldText.text = GameManager.gm.gold.ToString();
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{\"gold\":" + GameManager.gm.gold + "}"));
    }

    public void BuySappire()
    {
        GameManager.gm.sappire += 50;
        sappireText.text = GameManager.gm.sappire.ToString();
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData("{\"sappire\":" + GameManager.gm.sappire + "}"));
    }
}
