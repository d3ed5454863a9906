/*
 * Runs a horizontal item carousel on a ScrollRect. CreateShop lays the items out once, sizes the
 * content and gives each item its index; later calls only refresh that data. Arrow buttons and
 * drag ends pick a target item, and UpdateShop, called each frame, scrolls the normalized position
 * toward it and shows or hides the arrows. ScrollChangeValue tracks the drag direction and shrinks
 * items by their distance from the centre. MoveToClosestItem uses that direction to choose where a
 * drag settles.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScr : MonoBehaviour
{
    [HeaderAttribute("Not for changing the balance of the game")]
    public GameObject itemPref;
    public GameObject lArrow;
    public GameObject rArrow;
    public GameObject itemCont;
    public GameObject backBut;
    public Sprite[] butPics;
    ScrollRect shopScrollRect;
    Transform item;
    /// <summary>
    /// Normalized scroll distance between neighbouring items, equal to 1 / (item count - 1); 5
    /// items give 0.25.
    /// </summary>
    float movePer;
    /// <summary>
    /// UpdateShop scrolls only while curShopItem and targetShopItem differ, and sets them equal on
    /// arrival.
    /// </summary>
    int curShopItem;
    int targetShopItem;
    public int numItems;
    float scrollTargetPos;
    float scrollLastPosition;
    float scrollMoveDir;
    float scrollSpeed = 1f;
    /// <summary>
    /// Stays -1 until the first CreateShop call stores the canvas scale here, which also marks that
    /// layout is done.
    /// </summary>
    float canvCoefY = -1;

    public void UpdateShop()
    {
        if (targetShopItem > curShopItem)
        {
            // Moves scrollSpeed normalized units per second and snaps to scrollTargetPos once the
            // next step would reach or pass it.
            if (shopScrollRect.horizontalNormalizedPosition + scrollSpeed * Time.deltaTime >= scrollTargetPos)
            {
                shopScrollRect.horizontalNormalizedPosition = scrollTargetPos;
                curShopItem = targetShopItem;
            }
            else
            {
                shopScrollRect.horizontalNormalizedPosition += scrollSpeed * Time.deltaTime;
            }
        }
        else
        {
            if (targetShopItem < curShopItem)
            {
                if (shopScrollRect.horizontalNormalizedPosition - scrollSpeed * Time.deltaTime <= scrollTargetPos)
                {
                    shopScrollRect.horizontalNormalizedPosition = scrollTargetPos;
                    curShopItem = targetShopItem;
                }
                else
                {
                    shopScrollRect.horizontalNormalizedPosition -= scrollSpeed * Time.deltaTime;
                }
            }
        }
        // Arrows follow targetShopItem and are hidden at the ends; while the ScrollRect is
        // disabled both are hidden.
        if (shopScrollRect.enabled)
        {
            if (targetShopItem <= 0 && lArrow.activeSelf)
            {
                lArrow.SetActive(false);
            }
            else
            {
                if (targetShopItem > 0 && !lArrow.activeSelf)
                {
                    lArrow.SetActive(true);
                }
            }
            if (targetShopItem >= numItems - 1 && rArrow.activeSelf)
            {
                rArrow.SetActive(false);
            }
            else
            {
                if (targetShopItem < numItems - 1 && !rArrow.activeSelf)
                {
                    rArrow.SetActive(true);
                }
            }
        }
        else
        {
            if (rArrow.activeSelf || lArrow.activeSelf)
            {
                lArrow.SetActive(false);
                rArrow.SetActive(false);
            }
        }
    }
    public void CreateShop(float cc)
    {
        int uI;
        if (canvCoefY == -1)
        {
            canvCoefY = cc;
            float itemWidth = itemPref.GetComponent<RectTransform>().sizeDelta.x * itemPref.GetComponent<RectTransform>().localScale.x * canvCoefY;

            // The first item is centred, with side margin (GD.sW - itemWidth)/2 and gap GD.sW/16.
            // Example: GD.sW 1600 and itemWidth 400 give margin 600, gap 100, and item centres at
            // 800, 1300, 1800.
            float sidesStep = (GD.sW - itemWidth) / 2;
            float distBetween = GD.sW / 16;

            float finishPos = 0;
            shopScrollRect = this.GetComponent<ScrollRect>();
            shopScrollRect.onValueChanged.AddListener(ScrollChangeValue);

            numItems = itemCont.transform.childCount;
            for (uI = 0; uI < numItems; uI++)
            {
                item = itemCont.transform.GetChild(uI);
                float posx = sidesStep + (itemWidth / 2) + (distBetween + itemWidth) * uI;
                item.position = new Vector2(posx, item.position.y);
                // Items shrink with distance from GD.sW/2, by at most 20%. In that example the
                // item at 1300 gets 500/1600 = 0.3125, so its scale is 0.9375.
                float itSc = Mathf.Abs(GD.sW / 2 - item.position.x) / GD.sW;
                if (itSc > 1)
                {
                    itSc = 1;
                }
                item.localScale = new Vector2(1f - 0.2f * itSc, 1f - 0.2f * itSc);
                //upd itemScr
                item.GetComponent<ItemScr>().ChangeData(uI, item.position.x, this);
            }
            // Content width runs to the last item's right edge plus the side margin, divided by
            // canvCoefY to return to canvas units.
            finishPos = (item.position.x + itemWidth / 2 + sidesStep) / canvCoefY;
            itemCont.GetComponent<RectTransform>().sizeDelta = new Vector2(finishPos, itemCont.GetComponent<RectTransform>().sizeDelta.y);
            movePer = finishPos / (itemCont.transform.childCount - 1) / finishPos;
            // After the resize, each item is put back at the posX its ItemScr reports.
            for (uI = 0; uI < numItems; uI++)
            {
                item = itemCont.transform.GetChild(uI);
                item.position = new Vector2(item.GetComponent<ItemScr>().posX, item.position.y);
            }
        }
        else //просто донастраиваем товары в соотвествии с изменением их количества
        {
            for (uI = 0; uI < numItems; uI++)
            {
                item = itemCont.transform.GetChild(uI);
                item.GetComponent<ItemScr>().ChangeData(uI, item.position.x, this);
            }
        }
    }

    /// <summary>
    /// Targets the neighbour of curShopItem, not of a pending target, then calls PlaySnd(10,
    /// false); MoveRight mirrors this.
    /// </summary>
    public void MoveLeft()
    {
        if (curShopItem > 0)
        {
            targetShopItem = curShopItem - 1;
            scrollTargetPos = movePer * targetShopItem;
            Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(10, false);
        }
    }
    public void MoveRight()
    {
        if (curShopItem < numItems - 1)
        {
            targetShopItem = curShopItem + 1;
            scrollTargetPos = movePer * targetShopItem;
            Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(10, false);
        }
    }
    /// <summary>
    /// Records whether the normalized position fell, rose or stayed, for MoveToClosestItem. Then it
    /// rescales every item by distance from the centre, as CreateShop does.
    /// </summary>
    private void ScrollChangeValue(Vector2 value)
    {
        if (scrollLastPosition > shopScrollRect.horizontalNormalizedPosition)
        {
            scrollMoveDir = -1;
        }
        else
        {
            if (scrollLastPosition < shopScrollRect.horizontalNormalizedPosition)
            {
                scrollMoveDir = 1;
            }
            else
            {
                scrollMoveDir = 0;
            }
        }
        scrollLastPosition = shopScrollRect.horizontalNormalizedPosition;

        for (int uI = 0; uI < numItems; uI++)
        {
            float itSc = Mathf.Abs(GD.sW / 2 - itemCont.transform.GetChild(uI).position.x) / GD.sW;
            if (itSc > 1)
            {
                itSc = 1;
            }
            itemCont.transform.GetChild(uI).localScale = new Vector2(1f - 0.2f * itSc, 1f - 0.2f * itSc);
        }
    }

    /// <summary>
    /// Picks the next item in the drag direction by stepping movePer from the start or end. Example
    /// with 5 items: moving right from 0.3 counts r 0, 0.25, 0.5, so the target is 2; moving left
    /// from 0.6 counts 1, 0.75, 0.5, so the target is also 2. With no movement the target stays and
    /// only scrollTargetPos is recomputed.
    /// </summary>
    public void MoveToClosestItem()
    {
        float dist = movePer;
        float r;
        if (scrollMoveDir == 1)
        {
            r = 0;
            targetShopItem = 0;

            while (shopScrollRect.horizontalNormalizedPosition > r)
            {
                targetShopItem++;
                r += dist;
            }

            // curShopItem is set one step on the other side of the target so UpdateShop sees a
            // difference and scrolls toward it. Past the end, the target is clamped and
            // curShopItem is placed beyond it, so the scroll runs back.
            if (targetShopItem > numItems - 1)
            {
                targetShopItem = numItems - 1;
                curShopItem = targetShopItem + 1;
            }
            else
            {
                curShopItem = targetShopItem - 1;
            }
        }
        else
        {
            if (scrollMoveDir == -1)
            {
                r = 1;
                targetShopItem = numItems - 1;

                while (shopScrollRect.horizontalNormalizedPosition < r)
                {
                    targetShopItem--;
                    r -= dist;
                }

                // Mirrored rule: below 0 the target is clamped to 0 with curShopItem at -1, so
                // UpdateShop scrolls forward.
                if (targetShopItem < 0)
                {
                    targetShopItem = 0;
                    curShopItem = -1;
                }
                else
                {
                    curShopItem = targetShopItem + 1;
                }
            }
        }
        scrollTargetPos = movePer * targetShopItem;
        Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(10, false);
    }
}
