/*
 * Asks its ShopScr2 to snap to the nearest item when a drag here ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class ShopMouseUp2 : MonoBehaviour, IEndDragHandler
{
    public ShopScr2 shop;

    public void OnEndDrag(PointerEventData data)
    {
        shop.MoveToClosestItem();
    }
}
