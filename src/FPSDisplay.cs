/*
 * Counts frames per second and draws the latest count in the bottom-left corner as white text with
 * a black outline.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour {

	private float timeA;
	public int fps;
	public int lastFPS;

	Rect fpsBox = new Rect(0,0,100,100);
	public GUIStyle textStyle;

	void Start () {
		timeA = Time.timeSinceLevelLoad;
	}

	void Update () {
		if (Time.timeSinceLevelLoad - timeA <= 1) {
			fps++;
		} else {
			// The frame that closes the window counts as well, so 59 frames inside the second plus
			// this one gives 60.
			lastFPS = fps + 1;
			timeA = Time.timeSinceLevelLoad;
			fps = 0;
		}
	}

	void OnGUI () {
		fpsBox.y = Screen.height - fpsBox.height;

		GUI.color = Color.black;
		
		// Four black copies offset one pixel diagonally form the outline beneath the white label.
		GUI.Label(new Rect(fpsBox.x + 1, fpsBox.y + 1, 100, 100), "" + lastFPS + " FPS", textStyle);
		GUI.Label(new Rect(fpsBox.x + 1, fpsBox.y - 1, 100, 100), "" + lastFPS + " FPS", textStyle);		
		GUI.Label(new Rect(fpsBox.x - 1, fpsBox.y + 1, 100, 100), "" + lastFPS + " FPS", textStyle);
		GUI.Label(new Rect(fpsBox.x - 1, fpsBox.y - 1, 100, 100), "" + lastFPS + " FPS", textStyle);
		
		GUI.color = Color.white;
		
		GUI.Label(fpsBox, "" + lastFPS + " FPS", textStyle);
	}
}
