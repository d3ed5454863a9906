/*
 * Runs a horizontal shop carousel on a ScrollRect. CreateShop lays out one child of itemCont per
 * shop item, unbought ones first in numberInShop order and bought ones after, then sizes the
 * container and computes movePer, the normalized scroll step between neighbours. MoveLeft,
 * MoveRight and MoveToClosestItem only choose targetShopItem and scrollTargetPos. UpdateShop must
 * then be called repeatedly to slide the view there and toggle the arrows, while ScrollChangeValue
 * rescales the items as the view moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopScr2 : MonoBehaviour {
	[Header ("Not for changing the balance of the game")]
	public GameObject itemPref;

	public GameObject lArrow;
	public GameObject rArrow;
	public GameObject itemCont;
	public Sprite[] butPics;

	private ScrollRect shopScrollRect;
	private Transform item;
	/// <summary>
	/// Normalized scroll distance between neighbouring items, equal to 1/(numItems-1).
	/// </summary>
	private float movePer;
	/// <summary>
	/// The item the view rests on; UpdateShop scrolls only while this differs from targetShopItem.
	/// </summary>
	public int curShopItem;
	private int targetShopItem;
	private int numItems;
	/// <summary>
	/// Normalized units per second, so 1 crosses the whole scroll range in one second.
	/// </summary>
	private float scrollSpeed = 1f;
	private float scrollTargetPos;
	private float scrollLastPosition;
	/// <summary>
	/// Sign of the latest scroll change (-1, 0 or 1), read by MoveToClosestItem to pick which
	/// neighbour to snap to.
	/// </summary>
	private float scrollMoveDir;

	/// <summary>
	/// Canvas-to-pixel scale passed to CreateShop; dividing by it turns the container width back
	/// into canvas units.
	/// </summary>
	private float canvCoefY = -1f;

	public int itembuyedNum;

	private GameControll game;


	public void UpdateShop () {
		if (targetShopItem > curShopItem) {
			// If this frame's step would reach or pass the target, the view snaps to it exactly
			// and the move ends, so it never overshoots.
			if (shopScrollRect.horizontalNormalizedPosition + scrollSpeed * Time.deltaTime >= scrollTargetPos) {
				shopScrollRect.horizontalNormalizedPosition = scrollTargetPos;
				curShopItem = targetShopItem;
			} else
				shopScrollRect.horizontalNormalizedPosition += scrollSpeed * Time.deltaTime;
		} else if (targetShopItem < curShopItem) {
			if (shopScrollRect.horizontalNormalizedPosition - scrollSpeed * Time.deltaTime <= scrollTargetPos) {
				shopScrollRect.horizontalNormalizedPosition = scrollTargetPos;
				curShopItem = targetShopItem;
			} else
				shopScrollRect.horizontalNormalizedPosition -= scrollSpeed * Time.deltaTime;
		}

		// Arrows show only while the ScrollRect is enabled, and each hides at its own end of the
		// row; checking activeSelf first avoids calling SetActive every frame.
		if (shopScrollRect.enabled) {
			if (targetShopItem <= 0) {
				if (lArrow.activeSelf == true) {
					lArrow.SetActive (false);
				}
			} else {
				if (lArrow.activeSelf == false) {
					lArrow.SetActive (true);
				}
			}

			if (targetShopItem >= numItems - 1) {
				if (rArrow.activeSelf == true) {
					rArrow.SetActive (false);
				}
			} else {
				if (rArrow.activeSelf == false) {
					rArrow.SetActive (true);
				}
			}
		} else {
			if (rArrow.activeSelf == true || lArrow.activeSelf == true) {
				lArrow.SetActive (false);
				rArrow.SetActive (false);
			}
		}
	}

	public void CreateShop (float cc) {
		canvCoefY = cc;

		int i;
		float itemX;

		float widthInPixel = itemPref.GetComponent<RectTransform> ().sizeDelta.x * itemPref.GetComponent<RectTransform> ().localScale.x * canvCoefY;
		// Margin that centres slot 0 on screen; contWidth adds the same margin after the last
		// item.
		float edgeOffset = (GD.sW - widthInPixel) / 2f;
		float offsetBetweenX = 0f;
		float contWidth = 0f;

		// The listener is added only on the first call, so calling CreateShop again does not
		// register it twice.
		if (shopScrollRect == null) {
			shopScrollRect = gameObject.GetComponent<ScrollRect> ();
			shopScrollRect.onValueChanged.AddListener (ScrollChangeValue);
		}

		numItems = itemCont.transform.childCount;

		if (game == null)
			game = Camera.main.GetComponent<GameControll> ();

		numItems = game.realShopItems.itemParam.Length;

		List<int> itemIDs = new List<int> ();
		List<int> itemIDsBougth = new List<int> ();
		// Bought items stay in index order and are placed after all unbought ones.
		for (i = 0; i < numItems; i++) {
			if (GD.itemsInShop2Bougth [i] == 1) {
				itemIDsBougth.Add (i);
			}
		}

		int ii = 0;
		// Each inner pass walks indices in order looking for rank ii, so a lower rank stored at a
		// higher index is found only on a later pass. E.g. ranks {2,0,1} at indices 0..2 give 1
		// and 2 in pass one and 0 in pass two, so itemIDs = [1,2,0]. Bought items still use up
		// their rank. At most 20 passes run.
		for (int repeatC = 20; itemIDs.Count + itemIDsBougth.Count < numItems && repeatC > 0; repeatC--) {
			for (i = 0; i < numItems; i++) {
				if (game.realShopItems.itemParam [i].numberInShop == ii) {
					if (GD.itemsInShop2Bougth [i] == 0) {
						itemIDs.Add (i);
					}
					ii++;
				}
			}
		}

		ii = 0;
		for (i = 0; i < itemIDs.Count; i++) {
			item = itemCont.transform.GetChild (i);
			item.gameObject.SetActive (true);
			// Slot i is centred edgeOffset plus i and a half item widths from the container's x,
			// so slot 0 lands at screen centre.
			itemX = itemCont.transform.position.x + (edgeOffset + widthInPixel / 2f + (offsetBetweenX + widthInPixel) * i);
			item.position = new Vector2 (itemX, item.position.y);

			// Scale falls with distance from screen centre: 0.9 at centre, 0.8 at half a screen
			// width away, and 0.7 from one full width on.
			float tempf1 = Mathf.Abs (GD.sW / 2f - item.position.x) / GD.sW;
			if (tempf1 > 1f)
				tempf1 = 1f;
			item.localScale = new Vector2 (0.9f - 0.2f * tempf1, 0.9f - 0.2f * tempf1);

			item.gameObject.GetComponent<ItemScr2> ().ChangeData (i, item.position.x, itemIDs [i], this);

			ii++;
		}

		// Bought items take the slots right after the ii unbought ones and read their own list at
		// index i-ii.
		for (i = ii; i < itemIDsBougth.Count + ii; i++) {
			item = itemCont.transform.GetChild (i);
			item.gameObject.SetActive (true);
			itemX = itemCont.transform.position.x + (edgeOffset + widthInPixel / 2f + (offsetBetweenX + widthInPixel) * i);
			item.position = new Vector2 (itemX, item.position.y);

			float tempf1 = Mathf.Abs (GD.sW / 2f - item.position.x) / GD.sW;
			if (tempf1 > 1f)
				tempf1 = 1f;
			item.localScale = new Vector2 (0.9f - 0.2f * tempf1, 0.9f - 0.2f * tempf1);

			item.gameObject.GetComponent<ItemScr2> ().ChangeData (i, item.position.x, itemIDsBougth [i - ii], this);
		}

		// item is the last child placed above; the width reaches its right edge plus edgeOffset,
		// so the last item can also scroll to screen centre.
		contWidth = (-itemCont.transform.position.x + item.position.x + widthInPixel / 2f + edgeOffset) / canvCoefY;
		itemCont.GetComponent<RectTransform> ().sizeDelta = new Vector2 (contWidth, itemCont.GetComponent<RectTransform> ().sizeDelta.y);

		// With five items this is 0.25, so item k sits at normalized position 0.25k.
		movePer = contWidth / (numItems - 1) / contWidth;

		// After the resize, each child is put back at the x held in its ItemScr2's posX.
		for (i = 0; i < numItems; i++) {
			item = itemCont.transform.GetChild (i);
			item.position = new Vector2 (item.gameObject.GetComponent<ItemScr2> ().posX, item.position.y);
		}
	}

	/// <summary>
	/// Does nothing at the first item. Otherwise it sets the target one step left and plays sound
	/// 10, and UpdateShop does the motion.
	/// </summary>
	public void MoveLeft () {
		if (curShopItem > 0) {
			targetShopItem = curShopItem - 1;

			scrollTargetPos = movePer * targetShopItem;

			Camera.main.gameObject.GetComponent<GameControll> ().audioScr.PlaySnd (10, false);
		}
	}

	public void MoveRight () {
		if (curShopItem < numItems - 1) {
			targetShopItem = curShopItem + 1;

			scrollTargetPos = movePer * targetShopItem;

			Camera.main.gameObject.GetComponent<GameControll> ().audioScr.PlaySnd (10, false);
		}
	}

	/// <summary>
	/// Records the direction of the latest change for MoveToClosestItem, then rescales every item
	/// by its distance from screen centre with the same formula as CreateShop.
	/// </summary>
	void ScrollChangeValue (Vector2 value) {
		if (scrollLastPosition > shopScrollRect.horizontalNormalizedPosition) {
			scrollMoveDir = -1f;
		} else if (scrollLastPosition < shopScrollRect.horizontalNormalizedPosition) {
			scrollMoveDir = 1f;
		} else {
			scrollMoveDir = 0f;
		}

		scrollLastPosition = shopScrollRect.horizontalNormalizedPosition;

		for (int k = 0; k < numItems; k++) {
			float tempf1 = Mathf.Abs (GD.sW / 2f - itemCont.transform.GetChild (k).position.x) / GD.sW;
			if (tempf1 > 1f)
				tempf1 = 1f;
			itemCont.transform.GetChild (k).localScale = new Vector2 (0.9f - 0.2f * tempf1, 0.9f - 0.2f * tempf1);
		}
	}

	/// <summary>
	/// Counts movePer steps to find the neighbour in the last direction of travel. E.g. with five
	/// items (0.25 per step), moving right at position 0.3, distPos goes 0, 0.25, 0.5, so
	/// targetShopItem is 2. curShopItem is set one below, so UpdateShop scrolls forward. With
	/// direction 0 the target is kept and only scrollTargetPos is reset.
	/// </summary>
	public void MoveToClosestItem () {
		float distCheck = movePer;
		float distPos;
		if (scrollMoveDir == 1f) {
			distPos = 0f;

			targetShopItem = 0;

			while (shopScrollRect.horizontalNormalizedPosition > distPos) {
				targetShopItem++;
				distPos += distCheck;
			}

			// Past the last item the target is clamped, and curShopItem is set above it so
			// UpdateShop scrolls back.
			if (targetShopItem > numItems - 1) {
				targetShopItem = numItems - 1;
				curShopItem = targetShopItem + 1;
			} else {
				curShopItem = targetShopItem - 1;
			}
		} else if (scrollMoveDir == -1f) {

			distPos = 1f;
			targetShopItem = numItems - 1;

			while (shopScrollRect.horizontalNormalizedPosition < distPos) {
				targetShopItem--;
				distPos -= distCheck;
			}

			// Past the first item the target becomes 0 and curShopItem -1, so UpdateShop scrolls
			// forward onto item 0.
			if (targetShopItem < 0) {
				targetShopItem = 0;
				curShopItem = -1;
			} else {
				curShopItem = targetShopItem + 1;
			}
		}

		scrollTargetPos = movePer * targetShopItem;

		Camera.main.gameObject.GetComponent<GameControll> ().audioScr.PlaySnd (10, false);
	}
}
