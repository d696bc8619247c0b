/*
 * While the menu state is "title page", draws a full-screen background, a centred logo and a
 * full-screen start button, so a click anywhere switches the state to "main menu".
 */
using UnityEngine;

public class TitlePage : MonoBehaviour {
	
	public GUIStyle bg;
	public GUIStyle startButtonStyle;
	public GUIStyle logo;
	
	public Texture2D startButton;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
		if(GameManagerMainMenu.state == "title page") {
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "", bg);
			GUI.Label(new Rect((Screen.width/2)-((Screen.width/1.3f)/2), (Screen.height/2)-((Screen.height/3)/0.8f), (Screen.width/1.3f), (Screen.height/3)), "", logo);
			if(GUI.Button(new Rect(0, 0, Screen.width, Screen.height), startButton, startButtonStyle)) {
				GameManagerMainMenu.state = "main menu";
			}
		}
		
	}
}
