/*
 * Runs a bonus pickup: StartAnim flags it removed, plays "BonusCollect" and raises its sprite to
 * sorting order 5. EndAnim deactivates it and resets the child sprite's colour, position and scale
 * for reuse.
 */
using UnityEngine;


public class BonusScr : MonoBehaviour {
	public int bonusType;	
	public float bonusTimer;	
	public bool remove;
	public bool animStart;
	public GameObject sign;
	
	public void StartAnim(){
		animStart = true;
		remove = true;
		GetComponent<Animator>().Play("BonusCollect", -1 , 0f);
		transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 5;
	}
	
	public void EndAnim(){
		animStart = false;
		this.gameObject.SetActive(false);
		transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
		transform.GetChild(0).position = transform.position;
		transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
	}
}
