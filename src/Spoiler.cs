/*
 * Shows three spoiler choices as a row of buttons while the menu state is "spoiler", and saves the
 * clicked index (0 to 2) under the ObscuredPrefs key "spoiler". Each frame, Update reads the saved
 * index and eases the matching style's overflow toward 30 pixels and the other two toward 0, so
 * the chosen button swells and the rest shrink back. OnGUI then redraws the selected button after
 * the row so it overlaps its neighbours.
 */
using UnityEngine;

public class Spoiler : MonoBehaviour {
	
	[SerializeField]
	private GUIStyle spoiler1;
	[SerializeField]
	private GUIStyle spoiler2;
	[SerializeField]
	private GUIStyle spoiler3;
	
	/// <summary>
	/// Per-style overflow in pixels, carried between frames so the growth and shrinking stay
	/// smooth.
	/// </summary>
	private float spoiler1Hover;
	private float spoiler2Hover;
	private float spoiler3Hover;
	
	[SerializeField]
	private AudioClip button;
	
	// Update is called once per frame
	void Update () {
		
		int spoilerHoverDist = 30;
	
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("spoiler") == 0){
			// With a factor of Time.deltaTime*10, a 20 fps frame gives 0.5, so the overflow goes
			// from 0 to 15 and then to 22.5. Frames of 0.1 s or longer jump straight to the
			// target.
			spoiler1Hover = Mathf.Lerp(spoiler1Hover, spoilerHoverDist, Time.deltaTime*10);
			spoiler1.overflow.left = (int)spoiler1Hover;
			spoiler1.overflow.right = (int)spoiler1Hover;
			spoiler1.overflow.top = (int)spoiler1Hover;
			spoiler1.overflow.bottom = (int)spoiler1Hover;
		} else {
			spoiler1Hover = Mathf.Lerp(spoiler1Hover, 0, Time.deltaTime*10);
			spoiler1.overflow.left = (int)spoiler1Hover;
			spoiler1.overflow.right = (int)spoiler1Hover;
			spoiler1.overflow.top = (int)spoiler1Hover;
			spoiler1.overflow.bottom = (int)spoiler1Hover;
		}
		
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("spoiler") == 1){
			spoiler2Hover = Mathf.Lerp(spoiler2Hover, spoilerHoverDist, Time.deltaTime*10);
			spoiler2.overflow.left = (int)spoiler2Hover;
			spoiler2.overflow.right = (int)spoiler2Hover;
			spoiler2.overflow.top = (int)spoiler2Hover;
			spoiler2.overflow.bottom = (int)spoiler2Hover;
		} else {
			spoiler2Hover = Mathf.Lerp(spoiler2Hover, 0, Time.deltaTime*10);
			spoiler2.overflow.left = (int)spoiler2Hover;
			spoiler2.overflow.right = (int)spoiler2Hover;
			spoiler2.overflow.top = (int)spoiler2Hover;
			spoiler2.overflow.bottom = (int)spoiler2Hover;
		}
		
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("spoiler") == 2){
			spoiler3Hover = Mathf.Lerp(spoiler3Hover, spoilerHoverDist, Time.deltaTime*10);
			spoiler3.overflow.left = (int)spoiler3Hover;
			spoiler3.overflow.right = (int)spoiler3Hover;
			spoiler3.overflow.top = (int)spoiler3Hover;
			spoiler3.overflow.bottom = (int)spoiler3Hover;
		} else {
			spoiler3Hover = Mathf.Lerp(spoiler3Hover, 0, Time.deltaTime*10);
			spoiler3.overflow.left = (int)spoiler3Hover;
			spoiler3.overflow.right = (int)spoiler3Hover;
			spoiler3.overflow.top = (int)spoiler3Hover;
			spoiler3.overflow.bottom = (int)spoiler3Hover;
		}
	}
	
	void OnGUI() {
		if(GameManagerMainMenu.state == "spoiler") {
			// These are integer divisions: a 1200 by 720 screen gives buttons 400 wide and 72
			// high, placed at y 468.
			float PW = Screen.width / 3; //222===74
			float PH = Screen.height / 10; //111===37
			float w = Screen.width / 2, h = Screen.height / 2;
			// A click saves the index at once, so the redraw below and the next Update already see
			// the new choice.
			if(GUI.Button(new Rect(PW*0, h*1.3f, PW, PH), "", spoiler1)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("spoiler", 0);
				audio.PlayOneShot(button);
			}
			if(GUI.Button(new Rect(PW*1, h*1.3f, PW, PH), "", spoiler2)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("spoiler", 1);
				audio.PlayOneShot(button);
			}
			if(GUI.Button(new Rect(PW*2, h*1.3f, PW, PH), "", spoiler3)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("spoiler", 2);
				audio.PlayOneShot(button);
			}
			
			// Drawn last so the enlarged selected style sits above the row; the click result of
			// this second button is ignored.
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("spoiler") == 0) {
				GUI.Button(new Rect(PW*0, h*1.3f, PW, PH), "", spoiler1);
			}
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("spoiler") == 1) {
				GUI.Button(new Rect(PW*1, h*1.3f, PW, PH), "", spoiler2);
			}
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("spoiler") == 2) {
				GUI.Button(new Rect(PW*2, h*1.3f, PW, PH), "", spoiler3);
			}
		}
	}
}
