/*
 * Draws one entry of a second shop and keeps two indices. itemNum is the entry's position in the
 * shop list, and itemInData indexes both game.realShopItems.itemParam and GD.itemsInShop2Bougth.
 * ChangeData shows the picture, a name chosen by GD.curLang, and either a price button or an owned
 * label. PressBut records the position on the shop and passes the data index to
 * GameControll.PressBuyRealItem.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemScr2 : MonoBehaviour
{
    public float posX;
    public GameObject[] uiObjects;
    private int itemNum;//порядок в магазине
    private int itemInData;//порядок в bd
    private ShopScr2 shop;
    private GameControll game;
    private string nameI;
    /// <summary>
    /// Without scr, the num, pX and numInD arguments are ignored and the stored values are redrawn.
    /// Only a call that passes scr looks up game.
    /// </summary>
    public void ChangeData(int num, float pX, int numInD, ShopScr2 scr = null)
    {
        if(scr != null)
        {
            shop = scr;

            itemNum = num;//номер в магазине
            itemInData = numInD;
            posX = pX;
            game = Camera.main.GetComponent<GameControll>();
        }
        uiObjects[0].GetComponent<Image>().sprite = game.realShopItems.itemParam[itemInData].pic;
        // Language 0 selects the English name; any other value uses the Russian one.
        if(GD.curLang == 0)
        {
            nameI = game.realShopItems.itemParam[itemInData].name_eng;
        }
        else
        {
            nameI = game.realShopItems.itemParam[itemInData].name_ru;
        }
        uiObjects[1].GetComponent<TextMeshProUGUI>().text = "" + nameI;
        uiObjects[2].GetComponent<Button>().enabled = false;
        uiObjects[2].transform.GetChild(0).gameObject.gameObject.SetActive(false);
        uiObjects[2].transform.GetChild(1).gameObject.gameObject.SetActive(false);

        // A zero entry means not bought, so the button is enabled and shows the cost with a '$'
        // suffix. Otherwise the button stays disabled and shows the owned label.
        if (GD.itemsInShop2Bougth[itemInData] == 0)
        {
            uiObjects[2].GetComponent<Image>().sprite = shop.butPics[0];
            uiObjects[2].GetComponent<Button>().enabled = true;

            
            uiObjects[2].transform.GetChild(1).gameObject.gameObject.SetActive(true);
            uiObjects[2].transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + game.realShopItems.itemParam[itemInData].cost + "$";

        }
        else
        {
            uiObjects[2].GetComponent<Image>().sprite = shop.butPics[1];
            uiObjects[2].transform.GetChild(0).gameObject.gameObject.SetActive(true);
            uiObjects[2].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][0];
        }
    }

    public void PressBut()
    {
        
        // Stored on the shop before the request, so it is already set by the time PressBuyRealItem
        // runs.
        shop.itembuyedNum = itemNum;
        game.PressBuyRealItem(itemInData);
    }
}
