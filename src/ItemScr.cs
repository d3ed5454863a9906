/*
 * Drives one character card in a shop list. ChangeData fills the portrait, two stats and the
 * action button from GD data, and records in butType which of three button states it drew.
 * PressBut acts on that state: the current character does nothing, an owned one becomes
 * GD.curPers, and an unowned one is bought if GD.money covers its cost. After any press, every
 * card in the shop's item container is redrawn, so the current marker and affordability update
 * across the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemScr : MonoBehaviour
{
    public float posX;
    public GameObject[] uiObjects;
    private int itemNum;
    private ShopScr shop;
    private int butType = -1;
    //0-ex
    //1-equip
    //2-buy
    public void ChangeData(int num = -1, float pX = 0f, ShopScr scr = null)
    {
        if(scr != null)
        {
            shop = scr;

            itemNum = num;
            posX = pX;
        }
        uiObjects[0].GetComponent<Image>().sprite = Camera.main.GetComponent<GameControll>().persPicsForShop[itemNum];



        uiObjects[1].GetComponent<TextMeshProUGUI>().text = "" + GD.persManevr[itemNum];
        uiObjects[2].GetComponent<TextMeshProUGUI>().text = "" + GD.persSpeed[itemNum];

        // The button and both label children are reset first, so each branch turns on only what
        // its state needs.
        uiObjects[3].GetComponent<Button>().enabled = false;
        uiObjects[3].transform.GetChild(0).gameObject.gameObject.SetActive(false);
        uiObjects[3].transform.GetChild(1).gameObject.gameObject.SetActive(false);

        if(itemNum == GD.curPers)
        {
            // The sprite index for each state is 1 for current, 2 for owned and 0 for buy.
            uiObjects[3].GetComponent<Image>().sprite = shop.butPics[1];
            uiObjects[3].transform.GetChild(0).gameObject.gameObject.SetActive(true);
            uiObjects[3].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][0];
            butType = 0;
        }
        else if (GD.persBougth[itemNum] == 1)
        {
            uiObjects[3].GetComponent<Image>().sprite = shop.butPics[2];
            uiObjects[3].GetComponent<Button>().enabled = true;
            uiObjects[3].transform.GetChild(0).gameObject.gameObject.SetActive(true);
            uiObjects[3].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][1];
            butType = 1;
        }
        else
        {
            uiObjects[3].GetComponent<Image>().sprite = shop.butPics[0];
            uiObjects[3].GetComponent<Button>().enabled = true;
            if(GD.money >= GD.persCosts[itemNum])
            {
                uiObjects[3].GetComponent<Button>().enabled = true;
            }
            uiObjects[3].transform.GetChild(1).gameObject.gameObject.SetActive(true);
            uiObjects[3].transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + GD.persCosts[itemNum];
            butType = 2;
        }
    }

    public void PressBut()
    {
        switch (butType)
        {
            case 0:

                break;

            case 1:
                GD.curPers = itemNum;
                Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(8);
                break;

            case 2:
                // Money is checked again at press time. When the player cannot pay, the no-money
                // prompt is shown and sound 6 is played instead.
                if(GD.money >= GD.persCosts[itemNum])
                {
                    // Ownership is set before the money changes, and ChangeMoney receives the cost
                    // as a negative amount.
                    GD.persBougth[itemNum] = 1;
                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(9);

                    Camera.main.GetComponent<GameControll>().ChangeMoney(-GD.persCosts[itemNum]);
                }
                else
                {
                    Camera.main.GetComponent<GameControll>().ShowHideNoMoney(true);
                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(6);
                }
                break;
        }
        // Redraws the first shop.numItems children of itemCont, each of which must carry an
        // ItemScr.
        for (int i = 0; i < shop.numItems; i++)
        {
            shop.itemCont.transform.GetChild(i).GetComponent<ItemScr>().ChangeData();
        }
    }
}
