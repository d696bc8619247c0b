/*
 * Offers a share button while the Facebook connection flag is set, captures the screen after a
 * short delay, shows the capture in a centred window and posts it to the user's photos through the
 * Facebook API. The popup flag and the shot texture decide what OnGUI draws; the window's button
 * starts a coroutine that waits for the end of the frame, sends shot as PNG in a form and closes
 * the popup.
 */
using UnityEngine;
using System.Collections;
using Facebook;

public class ScreenShot : MonoBehaviour {
		
	public bool popup;
	public Texture2D shot;
	public string ApiQuery = string.Empty;
	Rect window;
	
	void Start () {
		// The window is centred, 1/1.2 of screen width and half its height; at 1200×800 that is
		// 1000×400 at (100, 200).
		window =  new Rect(Screen.width/2 - (Screen.width/1.2f)/2, Screen.height/2 - Screen.height/4, Screen.width/1.2f, Screen.height/2);
	}
	
	void Shot () {
		int x=Screen.width;
		int y=Screen.height;
		shot = new Texture2D (x, y, TextureFormat.RGB24, false);
		shot.ReadPixels (new Rect(0, 0, x, y),0,0);
		shot.Apply ();
	}
	
	void OnGUI () {
		if (FBConnect.ok == true && popup == false && GUI.Button(new Rect (100, 100, 100, 100), "Share Photo")) {
			popup = true;
			// The window only draws once shot is set, so the earlier shot is dropped and the capture
			// runs 0.2 s later, before the popup itself appears on screen.
			Destroy (shot);
			shot = null;
			Invoke ("Shot", 0.2f);
		}
		if (popup == true && shot != null) {
			window = GUI.Window (1, window, Popup, "Share Photo");
		}
	}
	
	void Popup (int id) {
		if(GUI.Button(new Rect(window.width/2 - 75, window.height-50, 150, 50),"Post on Facebook")) {
			StartCoroutine(TakeScreenshot());
		}
		GUI.Label(new Rect(window.width/2 - (shot.width/2.5f)/2, (shot.height/2.5f)/15, shot.width/2.5f,shot.height/2.5f), shot);
	}

	IEnumerator TakeScreenshot(){
		
 
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

		int width= Screen.width;
		int height= Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

		tex.ReadPixels (new Rect(0, 0, width, height),0,0);
		tex.Apply ();

		byte[] screenshot = shot.EncodeToPNG();
		Destroy (tex);
	 
		var wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		wwwForm.AddField("message", "This is just a prototype");

		FB.API("me/photos", HttpMethod.POST, Callback, wwwForm);
		
		popup = false;
    }
		
	void Callback (FBResult result) {
		if (!string.IsNullOrEmpty(result.Error)) {
			return;
		}
	}
}
