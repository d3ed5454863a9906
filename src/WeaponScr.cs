/*
 * Drives one falling weapon. StartWeapon places and tilts it at random and starts its animation.
 * WeaponUpdate then spins its first child each call and sets destroy once liveTime has passed, and
 * StopFall stops the spin.
 */
using UnityEngine;

public class WeaponScr : MonoBehaviour {
	public float timer;
	public float liveTime;
	public bool destroy;

	private Transform pic;
	private bool canRotate = true;
	private float rotateSpeed;
	private float rndAngle;
	private float rndPos;

	public void StartWeapon (Vector2 pos, float lt) {
		timer = 0f;
		liveTime = lt;
		destroy = false;
		canRotate = true;

		// The integer overload gives -60 to 59; the same value is both the x offset and the tilt
		// in degrees.
		rndPos = Random.Range (-60, 60);

		transform.position = new Vector2 (pos.x + rndPos, pos.y);

		rndAngle = rndPos;
		transform.eulerAngles = new Vector3 (0f, 0f, rndAngle);

		pic = transform.GetChild (0);

		pic.eulerAngles = new Vector3 (0f, 0f, Random.Range (0, 359));

		// The picture spins against the tilt: 10 degrees per call for tilts of zero or less, -10
		// otherwise.
		if (rndAngle <= 0f) {
			rotateSpeed = 10f;
		} else {
			rotateSpeed = -10f;
		}

		gameObject.GetComponent<Animator> ().Play ("weaponFall_0", -1, 0f);
	}

	public void WeaponUpdate () {
		if (canRotate)
			pic.eulerAngles = new Vector3 (0f, 0f, pic.eulerAngles.z + rotateSpeed);
		timer += Time.deltaTime;
		// Only raises the destroy flag; the object stays alive, and the spin keeps going until
		// StopFall.
		if (timer >= liveTime) {
			destroy = true;
		}
	}

	public void StopFall () {
		canRotate = false;
	}
}
