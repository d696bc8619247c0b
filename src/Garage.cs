/*
 * Runs the garage screens of the main menu, switching between them through the shared string
 * GameManagerMainMenu.state. The body colour lives in r, g and b: Start loads them from
 * ObscuredPrefs, the paint swatches in OnGUI overwrite them, and every Update applies them to the
 * car's first material and saves them back. Update also enlarges whichever swatch exactly matches
 * the current colour. In the seven garage-related states OnGUI opens a bottom panel window drawn
 * by GaragePanelWindow, plus a back button and logo. The panel shows category buttons or, in the
 * bumper/rear and decal states, their sub-options.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class Garage : MonoBehaviour {


	public Transform car;

	/// <summary>
	/// Body colour components; the white and silver swatches set values above 1.
	/// </summary>
	public float r, g, b;
	/// <summary>
	/// Extra pixels added to each swatch's width and height, reset every Update to either the grow
	/// size or buttonShrink.
	/// </summary>
	public float buttonSizeWhite; 
	public float buttonSizeYellow;
	public float buttonSizeBlue;
	public float buttonSizeGreen;
	public float buttonSizeRed;
	public float buttonSizeSilver;
	public float buttonSizeGrey;
	public float buttonSizeBlack;

	

	public GUIStyle buttonWhite;
	public GUIStyle buttonYellow;
	public GUIStyle buttonBlue;
	public GUIStyle buttonGreen;
	public GUIStyle buttonRed;
	public GUIStyle buttonSilver;
	public GUIStyle buttonGrey;
	public GUIStyle buttonBlack;
	public GUIStyle garagePanelStyle;
	

	public GUIStyle garageBack;
	public GUIStyle garageBackLabel;


	public GUIStyle logo;


	
	public GUIStyle bumper;
	public GUIStyle spoiler;
	public GUIStyle rear;

	public GUIStyle sideskirt;

	public GUIStyle paint;
	public GUIStyle decals;

	public GUIStyle rims;


	public GUIStyle frontBumper;
	public GUIStyle frontDecal;
	Rect garagePanelRect;
	/// <summary>
	/// A fifth of the screen height, taken once when the component is created; Update rebuilds the
	/// panel rect along the bottom edge from it each frame.
	/// </summary>
	float garagePanelHeight = Screen.height / 5f;


	public float buttonShrink;

	public AudioClip button;


	

	/// <summary>
	/// With no saved colour these load as the default 0, which matches the black swatch.
	/// </summary>
	void Start () {
		r = ObscuredPrefs.GetFloat("BodyR");
		g = ObscuredPrefs.GetFloat("BodyG");
		b = ObscuredPrefs.GetFloat("BodyB");


	}

	void Update () {
		
		garagePanelRect = new Rect(0, Screen.height - garagePanelHeight,Screen.width,garagePanelHeight);
		
		// The Vector4 converts to a Color with alpha 1. Saving on every frame keeps the prefs
		// equal to the colour shown, whatever changed it.
		car.renderer.materials[0].color = new Vector4(r,g,b,1);
		
		ObscuredPrefs.SetFloat("BodyR", r);
		ObscuredPrefs.SetFloat("BodyG", g);
		ObscuredPrefs.SetFloat("BodyB", b);
		
		
		// Integer division: a 1280-wide screen gives the active swatch 25 extra pixels.
		float buttonGrowSize = Screen.width / 50;
		
		// Exact float equality matches because each swatch button assigns these same literals. A
		// colour set any other way leaves every swatch at buttonShrink.
		if ( r== 1.4f && g== 1.4f && b== 1.4f){
			buttonSizeWhite = buttonGrowSize;
		}else{
			buttonSizeWhite = buttonShrink;
		}
		if ( r== 1f && g== 1f && b== 0){
			buttonSizeYellow = buttonGrowSize;
		}else{
			buttonSizeYellow = buttonShrink;
		}
		if ( r== 0 && g== 0.5f && b== 1f){
			buttonSizeBlue = buttonGrowSize;
		}else{
			buttonSizeBlue = buttonShrink;
		}
		
		
		
		if ( r== 0.5f && g== 1f && b== 0){
			buttonSizeGreen = buttonGrowSize;
		}else{
			buttonSizeGreen = buttonShrink;
		}
		if ( r== 1f && g== 0 && b== 0){
			buttonSizeRed = buttonGrowSize;
		}else{
			buttonSizeRed = buttonShrink;
		}
		
		
		
		if ( r== 0.9f && g== 1f && b== 1.2f){
			buttonSizeSilver = buttonGrowSize;
		}else{
			buttonSizeSilver = buttonShrink;
		}
		
		if ( r== 0.28f && g== 0.3f && b== 0.35f){
			buttonSizeGrey = buttonGrowSize;
		}else{
			buttonSizeGrey = buttonShrink;
		}
		
		if ( r== 0 && g== 0 && b== 0){
			buttonSizeBlack = buttonGrowSize;
		}else{
			buttonSizeBlack = buttonShrink;
		}




		

	}




	void OnGUI() {



		if ( GameManagerMainMenu.state == "garage"){

			// Each swatch is a 10.8th of the screen width, and swatch k sits 1.1·k widths from the
			// left, one row above the panel. Half the extra size comes off x and y while all of it
			// is added to width and height, so the swatch grows about its centre. At width 1080,
			// XColour is 100 and the active white swatch spans x 99.5 to 220.5.
			float XColour = Screen.width / 10.8f;
			

			if (GUI.Button(new Rect(XColour * 1.1f - buttonSizeWhite / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeWhite /2,XColour + buttonSizeWhite,XColour + buttonSizeWhite),"",buttonWhite)){
				r = 1.4f;
				g = 1.4f;
				b = 1.4f;
			}
			
			if (GUI.Button(new Rect(XColour * 2.2f - buttonSizeYellow / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeYellow /2,XColour + buttonSizeYellow,XColour + buttonSizeYellow),"",buttonYellow)){
				r = 1;
				g = 1;
				b = 0;
			}
			
			if (GUI.Button(new Rect(XColour * 3.3f - buttonSizeBlue / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeBlue /2,XColour + buttonSizeBlue,XColour + buttonSizeBlue),"",buttonBlue)){
				r = 0;
				g = 0.5f;
				b = 1;
			}


			if (GUI.Button(new Rect(XColour * 4.4f - buttonSizeGreen / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeGreen /2,XColour + buttonSizeGreen,XColour + buttonSizeGreen),"",buttonGreen)){
				r = 0.5f;
				g = 1;
				b = 0;
			}
			
			if (GUI.Button(new Rect(XColour * 5.5f - buttonSizeRed / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeRed /2,XColour + buttonSizeRed,XColour + buttonSizeRed),"",buttonRed)){
				r = 1;
				g = 0;
				b = 0;
			}
			
			if (GUI.Button(new Rect(XColour * 6.6f - buttonSizeSilver / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeSilver /2,XColour + buttonSizeSilver,XColour + buttonSizeSilver),"",buttonSilver)){
				r = 0.9f;
				g = 1;
				b = 1.2f;
			}
			
			if (GUI.Button(new Rect(XColour * 7.7f - buttonSizeGrey / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeGrey /2,XColour + buttonSizeGrey,XColour + buttonSizeGrey),"",buttonGrey)){
				r = 0.28f;
				g = 0.3f;
				b = 0.35f;
			}
			
			if (GUI.Button(new Rect(XColour * 8.8f - buttonSizeBlack / 2, Screen.height - garagePanelHeight - XColour * 1.2f - buttonSizeBlack /2,XColour + buttonSizeBlack,XColour + buttonSizeBlack),"",buttonBlack)){
				r = 0;
				g = 0;
				b = 0;
			}

		}



		

		// The panel, back button and logo are shared by every garage sub-screen, not just the
		// paint screen.
		if ( GameManagerMainMenu.state == "garage" || GameManagerMainMenu.state == "bumper" || GameManagerMainMenu.state == "spoiler"
		    || GameManagerMainMenu.state == "rear" || GameManagerMainMenu.state == "sidedecal" || GameManagerMainMenu.state == "FrontDecal"
		     || GameManagerMainMenu.state == "rims")
			
		{




		// GaragePanelWindow draws inside window 0, so its rects are relative to the panel's
		// top-left corner.
		GUI.Window(0, garagePanelRect, GaragePanelWindow, "",garagePanelStyle);


		// Integer divisions of the screen size; the label behind the back button is 1.15 button
		// columns wide and two button heights tall.
		float XbackSize = Screen.width / 3;
		float YbackSize = Screen.height / 20;
		GUI.Label(new Rect(Screen.width - (XbackSize*1.15f),0,XbackSize*1.15f,YbackSize*2),"",garageBackLabel);
		// Back leads from the bumper, rear and decal sub-screens to the garage, and from the
		// garage, spoiler and rims screens to the main menu.
		if (GUI.Button(new Rect(Screen.width - XbackSize - XbackSize / 300, YbackSize / 2.4f, XbackSize * 0.9f, YbackSize),"",garageBack)){
			audio.PlayOneShot(button);
			if(GameManagerMainMenu.state == "bumper" || GameManagerMainMenu.state == "sidedecal"  || GameManagerMainMenu.state == "FrontDecal" || GameManagerMainMenu.state == "rear"){
				
				GameManagerMainMenu.state = "garage";
			}else{
				
				GameManagerMainMenu.state = "main menu";
			}
		}
		
		
		
		


		float X = Screen.width / 2;
		float Y = Screen.width / 10;
		
		
		
		
		GUI.Label(new Rect(0 ,0, X * 1.15f,Y*2),"",logo);






		}
	}
	
	void GaragePanelWindow(int id) {
		






		// Grid units for the panel buttons: a fifth of the panel width and a tenth of its height.
		float Xsmall = garagePanelRect.width / 5f;
		float Ysmall = garagePanelRect.height / 10f;

		// Category buttons appear only outside the bumper, rear and decal sub-screens; in those
		// states the same slots hold sub-options.
		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall - Xsmall / 1.4f, garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",bumper)){
			
			GameManagerMainMenu.state = "bumper";
			audio.PlayOneShot(button);
		}
		}
		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		if (GUI.Button(new Rect(garagePanelRect.width / 2 + Xsmall - Xsmall / 3, garagePanelRect.height/ 2  + Ysmall / 0.7f, Xsmall, Ysmall),"",spoiler)){
			
			
			GameManagerMainMenu.state = "spoiler";
			audio.PlayOneShot(button);
		}
		}



		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		if (GUI.Button(new Rect(garagePanelRect.width / 2 + Xsmall - Xsmall / 3, garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",rims)){
			
			GameManagerMainMenu.state = "rims";
			audio.PlayOneShot(button);
		}
		}

		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall - Xsmall / 1.4f, garagePanelRect.height/ 2 + Ysmall / 0.7f, Xsmall, Ysmall),"",sideskirt)){
			// Toggles between 0 and 1, then plays the click; any other stored value is left
			// unchanged.
			if (ObscuredPrefs.GetInt("sideskirt") == 0)
			 {
				ObscuredPrefs.SetInt("sideskirt", 1);
			}
			else if(ObscuredPrefs.GetInt("sideskirt") == 1){
				
				ObscuredPrefs.SetInt("sideskirt", 0);
			}
			
	
			audio.PlayOneShot(button);
		}
		}	


		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		// Paint returns to the "garage" state, where OnGUI shows the colour swatches.
		if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall / 2 , garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",paint)){
			
			GameManagerMainMenu.state = "garage";
			audio.PlayOneShot(button);
		}
		}	
		
		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall / 2 , garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",paint)){
			
			GameManagerMainMenu.state = "garage";
			audio.PlayOneShot(button);
		}
		}

		if( GameManagerMainMenu.state != "sidedecal" && GameManagerMainMenu.state != "bumper" && GameManagerMainMenu.state != "rear" && GameManagerMainMenu.state != "FrontDecal"){
		if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall / 2 , garagePanelRect.height/ 2 + Ysmall / 0.7f, Xsmall, Ysmall),"",decals)){
			
			GameManagerMainMenu.state = "sidedecal";
			audio.PlayOneShot(button);
		}
		}



		//front bumper
		if(GameManagerMainMenu.state == "bumper" || GameManagerMainMenu.state == "rear"){
						// In the bumper and rear states, the rims and bumper slots switch between
						// the two sub-screens without playing the click.
						if (GUI.Button(new Rect(garagePanelRect.width / 2 + Xsmall - Xsmall / 3, garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",rear)){
			
				
				GameManagerMainMenu.state = "rear";
						}

						if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall - Xsmall / 1.4f, garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",frontBumper)){
				
				
				
				GameManagerMainMenu.state = "bumper";
			
		}

				}

		//front decal
		if(GameManagerMainMenu.state == "sidedecal" || GameManagerMainMenu.state == "FrontDecal"){
			
			// In the decal states, the bumper slot selects "FrontDecal" and the rims slot, drawn
			// with the rear style, returns to "sidedecal".
			if (GUI.Button(new Rect(garagePanelRect.width / 2 - Xsmall - Xsmall / 1.4f, garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall),"",frontDecal)){
				
				
				
				GameManagerMainMenu.state = "FrontDecal";
				
			}


		

			if (GUI.Button(new Rect(garagePanelRect.width / 2 + Xsmall - Xsmall / 3, garagePanelRect.height/ 2 - Ysmall / 1.2f, Xsmall, Ysmall), "",rear)){
				GameManagerMainMenu.state = "sidedecal";
			}
		}

		
		// Runs for every GUI event the window handles.
		Debug.Log("" + GameManagerMainMenu.state);

	}
}
