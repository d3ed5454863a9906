/*
 * Holds one public GameObject reference, target, and has no behaviour of its own.
 */
using UnityEngine;
using TMPro;

public class SignScr : MonoBehaviour {
	public GameObject target;
}
