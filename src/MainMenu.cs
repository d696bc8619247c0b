using UnityEngine;

/// <summary>
/// Draws the logo and bottom panel while the menu state is "main menu".
/// </summary>
public class MainMenu : MonoBehaviour {
	
	public GUIStyle logo;
	
	public GUIStyle panel;
	public GUIStyle garageButton;
	public GUIStyle startButton;
	
	private Rect panelRect;
	
	/// <summary>
	/// Set once at Start, so later screen height changes do not alter it.
	/// </summary>
	private float panelHeight;
	
	
	// Use this for initialization
	void Start () {
		panelHeight = Screen.height / 4f;
		
	}
	
	// Update is called once per frame
	void Update () {
		// Panel sits panelHeight above the bottom and is two-thirds of that tall; at 1080 px
		// height it starts at y 810 and is 180 px high.
		panelRect = new Rect(0, Screen.height-panelHeight, Screen.width, panelHeight/1.5f);
	}
	
	void OnGUI () {
		
		if(GameManagerMainMenu.state == "main menu") {
			float w = Screen.width / 2; float h = Screen.width / 10;
			
			GUI.Label(new Rect(0, 0, (w*1.15f), h*2), "", logo);
			
			float PW = Screen.width / 10.8f; //74
			GUI.Window(0, panelRect, panelWindow, "", panel);
		}
		
	}
	
	void panelWindow (int id) {
		if(GUI.Button(new Rect(0, 0, 70, 100), "< garage")) {
			GameManagerMainMenu.state = "garage";
		} 
		
		if(GameManagerMainMenu.state == "main menu") {
			
			// Square start button a fifth of the panel width, centred in the panel.
			if(GUI.Button(new Rect(panelRect.width/2-((panelRect.width/5)/2), panelRect.height/2-((panelRect.width/5)/2), panelRect.width/5, panelRect.width/5), "Start", startButton)) {
				Application.LoadLevel(1);
			}
		}
	}
}
