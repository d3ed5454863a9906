/*
 * Holds one trap's settings, which ReloadTrap resets so the object can be reused. DestroyTrap
 * swaps the sprite, may stop further damage and plays a sound.
 */
using UnityEngine;

public class TrapScr : MonoBehaviour {
	public int trapType;
	public int num;
	public bool destroyed;
	public bool canDamage;
	public bool canDamageAfterDestroy;
	public float picScale;
	public Sprite destroyPic;
	private float sndTime;

	public void ReloadTrap (int t, bool c, Sprite p, bool a, float ps) {
		destroyed = false;
		trapType = t;
		canDamage = c;
		destroyPic = p;
		canDamageAfterDestroy = a;
		picScale = ps;
		sndTime = 0f;
	}

	public void DestroyTrap () {
		// Without a destroyPic the trap keeps its sprite and its damage flags, and only the sound
		// can play.
		if (destroyPic != null) {
			gameObject.GetComponent<SpriteRenderer> ().sprite = destroyPic;
			if (canDamageAfterDestroy == false) {
				canDamage = false;
				destroyed = true;
			}
		}
		// Sound plays at most once per second. Because sndTime starts at 0, nothing plays during
		// the first second of game time.
		if (sndTime + 1f < Time.time) {
			sndTime = Time.time;
			if (trapType == 0 || trapType == 3) {
				Camera.main.GetComponent<GameControll> ().audioScr.PlaySnd (13, false);
			} else {
				Camera.main.GetComponent<GameControll> ().audioScr.PlaySnd (12, false);
			}
		}
	}
}
