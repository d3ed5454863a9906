/*
 * Stores the screen size and its ratios to GD.scW and GD.scH, caps the frame rate at 30, centres
 * the camera on the screen in pixel coordinates and widens its orthographic size on taller
 * screens.
 */
using UnityEngine;

public class ShowScreenSize : MonoBehaviour {

	private Camera cam;

	void Awake () {
		GD.sW = Screen.width;
		GD.sH = Screen.height;
		GD.coefW = GD.sW / GD.scW;
		GD.coefH = GD.sH / GD.scH;

		Application.targetFrameRate = 30;

		cam = Camera.main;

		cam.transform.position = new Vector3 (Screen.width / 2, Screen.height / 2, -10f);

		cam.orthographicSize = 640f * Mathf.Max (GD.sH / GD.sW / 1.7777778f, 1f);
	}
}
