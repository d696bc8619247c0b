/*
 * Shows three rear-part choices as a row of buttons while the menu state is "rear", and saves the
 * clicked index (0 to 2) under the ObscuredPrefs key "rear". Each frame, Update eases the overflow
 * of the selected button's style toward 30 pixels and the other styles toward 0, so the chosen
 * button grows and the rest shrink. OnGUI draws the selected button a second time after the row,
 * so its enlarged style sits above its neighbours.
 */
using UnityEngine;

public class Rear : MonoBehaviour {
	
	[SerializeField]
	private GUIStyle rear1;
	[SerializeField]
	private GUIStyle rear2;
	[SerializeField]
	private GUIStyle rear3;
	
	[SerializeField]
	private AudioClip button;
	
	/// <summary>
	/// Current overflow size in pixels for each button's style, eased a step further every frame.
	/// </summary>
	private float rear1Hover;
	private float rear2Hover;
	private float rear3Hover;

	
	// Update is called once per frame
	void Update () {
		
		int rearHoverDist = 30;
		
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("rear") == 0){
			// Mathf.Lerp clamps its factor to 1, so any frame longer than 0.1 s snaps straight to
			// the target. At 60 fps the factor is about 0.17, which takes 0 to 5 on the first
			// frame.
			rear1Hover = Mathf.Lerp(rear1Hover, rearHoverDist, Time.deltaTime*10);
			// The style's overflow is an integer, so the eased value is truncated each time it is
			// applied.
			rear1.overflow.left = (int)rear1Hover;
			rear1.overflow.right = (int)rear1Hover;
			rear1.overflow.top = (int)rear1Hover;
			rear1.overflow.bottom = (int)rear1Hover;
		} else {
			rear1Hover = Mathf.Lerp(rear1Hover, 0, Time.deltaTime*10);
			rear1.overflow.left = (int)rear1Hover;
			rear1.overflow.right = (int)rear1Hover;
			rear1.overflow.top = (int)rear1Hover;
			rear1.overflow.bottom = (int)rear1Hover;
		}
		
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("rear") == 1){
			rear2Hover = Mathf.Lerp(rear2Hover, rearHoverDist, Time.deltaTime*10);
			rear2.overflow.left = (int)rear2Hover;
			rear2.overflow.right = (int)rear2Hover;
			rear2.overflow.top = (int)rear2Hover;
			rear2.overflow.bottom = (int)rear2Hover;
		} else {
			rear2Hover = Mathf.Lerp(rear2Hover, 0, Time.deltaTime*10);
			rear2.overflow.left = (int)rear2Hover;
			rear2.overflow.right = (int)rear2Hover;
			rear2.overflow.top = (int)rear2Hover;
			rear2.overflow.bottom = (int)rear2Hover;
		}
		
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("rear") == 2){
			rear3Hover = Mathf.Lerp(rear3Hover, rearHoverDist, Time.deltaTime*10);
			rear3.overflow.left = (int)rear3Hover;
			rear3.overflow.right = (int)rear3Hover;
			rear3.overflow.top = (int)rear3Hover;
			rear3.overflow.bottom = (int)rear3Hover;
		} else {
			rear3Hover = Mathf.Lerp(rear3Hover, 0, Time.deltaTime*10);
			rear3.overflow.left = (int)rear3Hover;
			rear3.overflow.right = (int)rear3Hover;
			rear3.overflow.top = (int)rear3Hover;
			rear3.overflow.bottom = (int)rear3Hover;
		}
	}
	
	void OnGUI() {
	if(GameManagerMainMenu.state == "rear") {
			// Screen.width and Screen.height are integers, so these divisions are integer
			// divisions. A 1000 by 800 screen gives buttons 333 wide and 80 high, placed at y 520.
			float PW = Screen.width / 3; //222===74
			float PH = Screen.height / 10; //111===37
			float w = Screen.width / 2, h = Screen.height / 2;
			if(GUI.Button(new Rect(PW*0, h*1.3f, PW, PH), "", rear1)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("rear", 0);
				audio.PlayOneShot(button);
			}
			if(GUI.Button(new Rect(PW*1, h*1.3f, PW, PH), "", rear2)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("rear", 1);
				audio.PlayOneShot(button);
			}
			if(GUI.Button(new Rect(PW*2, h*1.3f, PW, PH), "", rear3)){
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("rear", 2);
				audio.PlayOneShot(button);
			}
			
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("rear") == 0) {
				GUI.Button(new Rect(PW*0, h*1.3f, PW, PH), "", rear1);
			}
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("rear") == 1) {
				GUI.Button(new Rect(PW*1, h*1.3f, PW, PH), "", rear2);
			}
			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("rear") == 2) {
				GUI.Button(new Rect(PW*2, h*1.3f, PW, PH), "", rear3);
			}
		}
	}
}
