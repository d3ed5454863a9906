/*
 * Colours unit light sprites: lights 0 to 2 are top lights and the rest are back lights. This
 * needs at least three lights, or two for ChangeEnemyColors.
 */
using UnityEngine;

public class UnitPicsCont : MonoBehaviour {
	public Color topColor;
	public Color backColor;
	public Color backColorBreak;
	public Color enemyLeftColor;
	public Color enemyRightColor;

	public Sprite[] unitPics;
	public GameObject[] unitLights;

	public AudioSource[] sounds;

	public void ChangeEnemyColors () {
		unitLights [0].GetComponent<SpriteRenderer> ().color = enemyLeftColor;
		unitLights [1].GetComponent<SpriteRenderer> ().color = enemyRightColor;
	}

	public void StartChangeColors () {
		for (int i = 0; i < 3; i++) {
			unitLights [i].GetComponent<SpriteRenderer> ().color = topColor;
		}
		for (int i = 3; i < unitLights.Length; i++)
			unitLights [i].GetComponent<SpriteRenderer> ().color = backColor;
	}

	/// <summary>
	/// Only the exact string "red" selects backColorBreak; any other value restores backColor. Top
	/// lights are left unchanged.
	/// </summary>
	public void ChangeColorLight (string cStr) {
		Color tempColor;
		if (cStr == "red") {
			tempColor = backColorBreak;
		} else {
			tempColor = backColor;
		}

		for (int i = 3; i < unitLights.Length; i++)
			unitLights [i].GetComponent<SpriteRenderer> ().color = tempColor;
	}
}
