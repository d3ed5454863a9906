/*
 * Snaps the shop to its nearest item when a drag on this object ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class ShopMouseUp : MonoBehaviour, IEndDragHandler
{
    public ShopScr shop;

    public void OnEndDrag(PointerEventData data)
    {
        shop.MoveToClosestItem();
    }
}
