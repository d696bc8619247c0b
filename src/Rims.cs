/*
 * Shows three rim choices as a row of buttons while the menu state is "rims", and saves the
 * clicked index (0 to 2) in PlayerPrefs under "rims". Each frame, Update eases the selected
 * style's overflow toward 25 pixels and the other styles toward 0. OnGUI draws the selected button
 * a second time, so its enlarged style lands on top.
 */
using UnityEngine;

public class Rims : MonoBehaviour {
	
	[SerializeField]
	private GUIStyle rims1;
	[SerializeField]
	private GUIStyle rims2;
	[SerializeField]
	private GUIStyle rims3;
	
	/// <summary>
	/// Eased overflow size in pixels for each style. The int cast below truncates it, so 24.9 is
	/// applied as 24.
	/// </summary>
	private float rims1Hover;
	private float rims2Hover;
	private float rims3Hover;
	
	[SerializeField]
	private AudioClip button;
	
	
	// Update is called once per frame
	void Update () {
		
		int rimsHoverDist = 25;
		
		if(PlayerPrefs.GetInt("rims") == 0){
			// Mathf.Lerp clamps the factor Time.deltaTime*10 to 1. At 30 fps the factor is about
			// 0.33, which takes 0 to about 8.3 on the first frame.
			rims1Hover = Mathf.Lerp(rims1Hover, rimsHoverDist, Time.deltaTime*10);
			rims1.overflow.left = (int)rims1Hover;
			rims1.overflow.right = (int)rims1Hover;
			rims1.overflow.top = (int)rims1Hover;
			rims1.overflow.bottom = (int)rims1Hover;
		} else {
			rims1Hover = Mathf.Lerp(rims1Hover, 0, Time.deltaTime*10);
			rims1.overflow.left = (int)rims1Hover;
			rims1.overflow.right = (int)rims1Hover;
			rims1.overflow.top = (int)rims1Hover;
			rims1.overflow.bottom = (int)rims1Hover;
		}
		
		if(PlayerPrefs.GetInt("rims") == 1){
			rims2Hover = Mathf.Lerp(rims2Hover, rimsHoverDist, Time.deltaTime*10);
			rims2.overflow.left = (int)rims2Hover;
			rims2.overflow.right = (int)rims2Hover;
			rims2.overflow.top = (int)rims2Hover;
			rims2.overflow.bottom = (int)rims2Hover;
		} else {
			rims2Hover = Mathf.Lerp(rims2Hover, 0, Time.deltaTime*10);
			rims2.overflow.left = (int)rims2Hover;
			rims2.overflow.right = (int)rims2Hover;
			rims2.overflow.top = (int)rims2Hover;
			rims2.overflow.bottom = (int)rims2Hover;
		}
		
		if(PlayerPrefs.GetInt("rims") == 2){
			rims3Hover = Mathf.Lerp(rims3Hover, rimsHoverDist, Time.deltaTime*10);
			rims3.overflow.left = (int)rims3Hover;
			rims3.overflow.right = (int)rims3Hover;
			rims3.overflow.top = (int)rims3Hover;
			rims3.overflow.bottom = (int)rims3Hover;
		} else {
			rims3Hover = Mathf.Lerp(rims3Hover, 0, Time.deltaTime*10);
			rims3.overflow.left = (int)rims3Hover;
			rims3.overflow.right = (int)rims3Hover;
			rims3.overflow.top = (int)rims3Hover;
			rims3.overflow.bottom = (int)rims3Hover;
		}
	}
	
	void OnGUI() {
	if(GameManagerMainMenu.state == "rims") {
			// These are integer divisions: a 900 by 600 screen gives buttons 300 wide and 60 high,
			// placed at y 390.
			float PW = Screen.width / 3; //222===74
			float PH = Screen.height / 10; //111===37
			float w = Screen.width / 2, h = Screen.height / 2;
			if(GUI.Button(new Rect(PW*0, h*1.3f, PW, PH), "", rims1)){
				PlayerPrefs.SetInt("rims", 0);
				audio.PlayOneShot(button);
			}
			if(GUI.Button(new Rect(PW*1, h*1.3f, PW, PH), "", rims2)){
				PlayerPrefs.SetInt("rims", 1);
				audio.PlayOneShot(button);
			}
			if(GUI.Button(new Rect(PW*2, h*1.3f, PW, PH), "", rims3)){
				PlayerPrefs.SetInt("rims", 2);
				audio.PlayOneShot(button);
			}
			
			// This is drawn after the whole row so the selected button's overflow covers its
			// neighbours; its click result is not read.
			if(PlayerPrefs.GetInt("rims") == 0) {
				GUI.Button(new Rect(PW*0, h*1.3f, PW, PH), "", rims1);
			}
			if(PlayerPrefs.GetInt("rims") == 1) {
				GUI.Button(new Rect(PW*1, h*1.3f, PW, PH), "", rims2);
			}
			if(PlayerPrefs.GetInt("rims") == 2) {
				GUI.Button(new Rect(PW*2, h*1.3f, PW, PH), "", rims3);
			}
		}
	}
}
