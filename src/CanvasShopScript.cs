/*
 * Drives the shop screen: tab highlighting, a confirmation panel that shows the player's balance,
 * the price and the balance left after buying, a quantity picker for help items, and the purchase
 * itself. The currency in use is held only by which icon is active: BuySkinGold or BuySkinSappire
 * activates one, UpdateQuantItens and SucessBuySkin read it, and InitConfirmationPanel clears
 * both. The unit price and the quantity live in fields shared by these calls, so a BuySkin method
 * must open the panel before UpdateQuantItens or SucessBuySkin run. After a purchase the whole
 * player record is sent to PlayerAccount.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasShopScript : MonoBehaviour
{
    public Button[] tabs;
    public GameObject[] bodyTabs;
    /// <summary>
    /// Index of the highlighted tab. SucessBuySkin treats 0 as the skins tab and 1 as the
    /// help-items tab.
    /// </summary>
    int currentTab;
    public Color normalColor;
    public Color selectedColor;
    /// <summary>
    /// Scratch copy of a button's colors. ColorBlock is a struct, so every edit must be assigned
    /// back to the button to take effect.
    /// </summary>
    ColorBlock cb;

    public Text[] quantTextItens;

    public GameObject goldImage;
    public GameObject sappireImage;

    public Text playerText;
    public Text priceText;
    public Text resultText;

    public Button okButton;
    /// <summary>
    /// Unit price of the product on the confirmation panel, set by BuySkinGold or BuySkinSappire.
    /// </summary>
    int price;

    public int productId;
    /// <summary>
    /// Child index in skinsImage of the skin being bought. It is kept separate from productId.
    /// </summary>
    public int indice;

    public Transform skinsImage;

    /// <summary>
    /// Quantity being bought. It starts at 1 and InitConfirmationPanel resets it to 1.
    /// </summary>
    int quantItensPrice;
    public Button increaseButton;
    public Button decreaseButton;
    public Text goldTextLL;
    public Text sappireTextLL;
    public Text goldTextShop;
    public Text sappireTextShop;

    public GameObject confirmationPanel;
    public GameObject confirmationPanelBackGround;

    public GameObject sucessBuyPanel;

    void Start()
    {
        cb = tabs[0].colors;
        cb.normalColor = selectedColor;
        tabs[0].colors = cb;

        goldTextShop.text = GameManager.gm.gold.ToString();
        sappireTextShop.text = GameManager.gm.sappire.ToString();

        // Assumes quantHelpItens has at least as many entries as quantTextItens.
        for(int a = 0; a < quantTextItens.Length; a++)
        {
            quantTextItens[a].text = GameManager.gm.quantHelpItens[a].ToString();
        }

        currentTab = 0;
        quantItensPrice = 1;
    }

    public void SelectTab(int t)
    {
        // The old tab is un-highlighted before the index changes. Selecting the tab that is
        // already current leaves it highlighted, because the second write wins.
        cb = tabs[currentTab].colors;
        cb.normalColor = normalColor;
        tabs[currentTab].colors = cb;

        currentTab = t;

        cb = tabs[currentTab].colors;
        cb.normalColor = selectedColor;
        tabs[currentTab].colors = cb;
    }

    public void SetProductId(int id)
    {
        productId = id;
    }

    public void BuySkinGold(int price)
    {
        // The quantity buttons appear only outside the skins tab, so a skin is always bought one
        // at a time.
        if(currentTab > 0)
        {
            decreaseButton.gameObject.SetActive(true);
            increaseButton.gameObject.SetActive(true);
        }
        goldImage.SetActive(true);
        playerText.text = GameManager.gm.gold.ToString();
        priceText.text = price.ToString();
        this.price = price;

        // Example: gold 120 and price 150 give -30, shown in red with OK disabled. Nothing here
        // turns OK back on; InitConfirmationPanel restores it.
        int res = GameManager.gm.gold - price;
        resultText.text = res.ToString();
        if(res < 0)
        {
            resultText.color = Color.red;
            okButton.interactable = false;
        }
    }

    public void BuySkinSappire(int price)
    {
        if(currentTab > 0)
        {
            decreaseButton.gameObject.SetActive(true);
            increaseButton.gameObject.SetActive(true);
        }
        sappireImage.SetActive(true);
        playerText.text = GameManager.gm.sappire.ToString();
        priceText.text = price.ToString();
        this.price = price;

        // Same flow as BuySkinGold, but it checks sapphires.
        int res = GameManager.gm.sappire - price;
        resultText.text = res.ToString();
        if(res < 0)
        {
            resultText.color = Color.red;
            okButton.interactable = false;
        }
    }

    public void SucessBuySkin()
    {
        // The currency is chosen by whichever icon the BuySkin call activated.
        if(goldImage.activeSelf)
        {
            // Cost is the unit price times the quantity, for example 30 × 3 = 90. The main-screen
            // and shop labels both show the new balance.
            GameManager.gm.gold -= price * quantItensPrice;
            goldTextLL.text = goldTextShop.text = GameManager.gm.gold.ToString();
        }else if(sappireImage.activeSelf)
        {
            GameManager.gm.sappire -= price * quantItensPrice;
            sappireTextLL.text = sappireTextShop.text = GameManager.gm.sappire.ToString();
        }

        switch(currentTab)
        {
            case 0:
                skinsImage.GetChild(indice).gameObject.SetActive(false);
                // productId is 1-based here, so product 1 unlocks enabledSkins[0].
                GameManager.gm.enabledSkins[productId-1] = true;
                break;

            case 1:
                // For help items productId is used 0-based as the index into quantHelpItens.
                GameManager.gm.quantHelpItens[productId] += quantItensPrice;
                quantTextItens[productId].text = GameManager.gm.quantHelpItens[productId].ToString();
                break;
        }
        
        // Encodes ownership as one character per skin in array order, for example
        // [true,false,true] gives "101".
        string str = "";
        foreach(bool b in GameManager.gm.enabledSkins)
        {
            if(b)
            {
                str += "1";
            }else
            {
                str += "0";
            }
        }
        
        // Sends the full state as a JSON string. Help-item slots 0, 1 and 2 map to the named
        // fields, so quantHelpItens needs at least three entries.
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData(
            $"{{\"gold\":{GameManager.gm.gold},\"sappire\":{GameManager.gm.sappire},\"skins\":\"{str}\",\"moreFiveMoves\":{GameManager.gm.quantHelpItens[0]},\"changeCubePosition\":{GameManager.gm.quantHelpItens[1]},\"destroyCube\":{GameManager.gm.quantHelpItens[2]} }}"
            )
        );

        // The panels stay up for 1.5 s before HideConfirmationPanels hides them and resets the
        // panel state.
        Invoke("HideConfirmationPanels", 1.5f);
    }

    public void HideConfirmationPanels()
    {
        sucessBuyPanel.SetActive(false);
        confirmationPanel.SetActive(false);
        confirmationPanelBackGround.SetActive(false);
        InitConfirmationPanel();
    }

    public void BuyGold()
    {
        // Adds a fixed 50 gold and sends only the gold field to the account.
        GameManager.gm.gold += 50;
        goldTextLL.text = goldTextShop.text = GameManager.gm.gold.ToString();
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData($"{{\"gold\":{GameManager.gm.gold}}}"));
    }

    public void BuySappire()
    {
        GameManager.gm.sappire += 50;
        sappireTextLL.text = sappireTextShop.text = GameManager.gm.sappire.ToString();
        StartCoroutine(PlayerAccount.pa.CalritixUpdatePlayerData($"{{\"sappire\":{GameManager.gm.sappire}}}"));
    }

    public void UpdateQuantItens(int value)
    {
        // value is the step from the plus or minus button. Example: price 20, gold 70, quantity 2
        // to 3 gives a total of 60 and a remainder of 10, so OK stays on. The next step would cost
        // 80, which is more than 70, so increase is disabled.
        quantItensPrice += value;
        // Disabling decrease at 1 stops the buttons from taking the quantity below 1.
        if(quantItensPrice <= 1)
        {
            decreaseButton.interactable = false;
        }else
        {
            decreaseButton.interactable = true;
        }
        int totalPrice = price * quantItensPrice;
        priceText.text = totalPrice.ToString();
        if(goldImage.activeSelf)
        {
            if(GameManager.gm.gold - (price * (quantItensPrice+1)) < 0)
            {
                increaseButton.interactable = false;
            }else
            {
                increaseButton.interactable = true;
            }

            resultText.text = (GameManager.gm.gold - totalPrice).ToString();
            // Unlike the BuySkin methods, this re-enables OK whenever the total is affordable
            // again.
            okButton.interactable = GameManager.gm.gold - totalPrice >= 0;
        
        }else if(sappireImage.activeSelf)
        {
            if(GameManager.gm.sappire - (price * (quantItensPrice+1)) < 0)
            {
                increaseButton.interactable = false;
            }else
            {
                increaseButton.interactable = true;
            }

            resultText.text = (GameManager.gm.sappire - totalPrice).ToString();
            okButton.interactable = GameManager.gm.sappire - totalPrice >= 0;
        }
    }

    //Mostra ou esconde os itens comprados
    public void OnEnable()
    {
        // Children of skinsImage line up 0-based with enabledSkins. Owned skins are hidden so they
        // no longer show as buyable.
        for(int i = 0; i < GameManager.gm.enabledSkins.Length; i++)
        {
            skinsImage.GetChild(i).gameObject.SetActive(!GameManager.gm.enabledSkins[i]);
        }
    }

    public void InitConfirmationPanel()
    {
        goldImage.SetActive(false);
        sappireImage.SetActive(false);

        okButton.interactable = true;

        // Restores the default result color after a red "can't afford" display.
        resultText.color = new Color(0.2705882f, 0.6509804f, 0.7686275f, 1);

        decreaseButton.gameObject.SetActive(false);
        increaseButton.gameObject.SetActive(false);

        // Resets the quantity so the next product starts at one unit.
        quantItensPrice = 1;
        decreaseButton.interactable = false;
        increaseButton.interactable = true;
    }
}
