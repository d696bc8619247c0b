/*
 * Lets the player choose one of three side decals, saved as 0, 1 or 2 under the "sidedecal" key in
 * ObscuredPrefs. While the menu state is "sidedecal", OnGUI draws the choices as a row of buttons
 * and writes the clicked index. Every frame, Update reads the same key and eases the chosen
 * style's overflow toward 25 pixels and the other two toward 0, so the selected button swells and
 * the others shrink back.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class DecalSide : MonoBehaviour {


	[SerializeField] GUIStyle sidedecal1;
	[SerializeField] GUIStyle sidedecal2;
	[SerializeField] GUIStyle sidedecal3;
	[SerializeField] AudioClip button;



	float offsDecalSizeX1;
	float offsDecalSizeX2;
	float offsDecalSizeX3;
	void Update(){
		
		// Mathf.Lerp clamps its factor to 1. At a deltaTime of 0.016 each frame closes 0.16 of the
		// gap: from 0 the first step gives 4, which the int casts keep as 4 pixels. At 10 fps or
		// slower the overflow jumps straight to 25.
		int sizeDecal = 25;



		// All four sides get the same overflow, so the button grows evenly around its rect. A
		// saved value other than 0, 1 or 2 shrinks all three buttons.
		if ( ObscuredPrefs.GetInt("sidedecal") == 0 )
		{
			offsDecalSizeX1 = Mathf.Lerp( offsDecalSizeX1, sizeDecal, Time.deltaTime * 10 );
			sidedecal1.overflow.left = (int)offsDecalSizeX1;
			sidedecal1.overflow.right = (int)offsDecalSizeX1;
			sidedecal1.overflow.top = (int)offsDecalSizeX1;
			sidedecal1.overflow.bottom = (int)offsDecalSizeX1;
		}
		else
		{
			offsDecalSizeX1 = Mathf.Lerp( offsDecalSizeX1, 0, Time.deltaTime * 10 );
			sidedecal1.overflow.left = (int)offsDecalSizeX1;
			sidedecal1.overflow.right = (int)offsDecalSizeX1;
			sidedecal1.overflow.top = (int)offsDecalSizeX1;
			sidedecal1.overflow.bottom = (int)offsDecalSizeX1;
		}


		if ( ObscuredPrefs.GetInt("sidedecal") == 1 )
		{
			offsDecalSizeX2 = Mathf.Lerp( offsDecalSizeX2, sizeDecal, Time.deltaTime * 10 );
			sidedecal2.overflow.left = (int)offsDecalSizeX2;
			sidedecal2.overflow.right = (int)offsDecalSizeX2;
			sidedecal2.overflow.top = (int)offsDecalSizeX2;
			sidedecal2.overflow.bottom = (int)offsDecalSizeX2;
		}
		else
		{
			offsDecalSizeX2 = Mathf.Lerp( offsDecalSizeX2, 0, Time.deltaTime * 10 );
			sidedecal2.overflow.left = (int)offsDecalSizeX2;
			sidedecal2.overflow.right = (int)offsDecalSizeX2;
			sidedecal2.overflow.top = (int)offsDecalSizeX2;
			sidedecal2.overflow.bottom = (int)offsDecalSizeX2;
		}

		if ( ObscuredPrefs.GetInt("sidedecal") == 2 )
		{
			offsDecalSizeX3 = Mathf.Lerp( offsDecalSizeX3, sizeDecal, Time.deltaTime * 10 );
			sidedecal3.overflow.left = (int)(offsDecalSizeX3);
			sidedecal3.overflow.right = (int)(offsDecalSizeX3);
			sidedecal3.overflow.top = (int)(offsDecalSizeX3);
			sidedecal3.overflow.bottom = (int)(offsDecalSizeX3);
		}
		else
		{
			offsDecalSizeX3 = Mathf.Lerp( offsDecalSizeX3, 0, Time.deltaTime * 10 );
			sidedecal3.overflow.left = (int)(offsDecalSizeX3);
			sidedecal3.overflow.right = (int)(offsDecalSizeX3);
			sidedecal3.overflow.top = (int)(offsDecalSizeX3);
			sidedecal3.overflow.bottom = (int)(offsDecalSizeX3);
		}

	}
	void OnGUI()
	{
		if ( GameManagerMainMenu.state == "sidedecal" )
		{
			// Screen.width / 3 is integer division, so a 1280-wide screen gives 426-pixel buttons,
			// filled left to right at 0.65 of the screen height.
			float Xbutton = Screen.width / 3;
			float Ybutton = Screen.height / 10;
			float Xpanel = Screen.width / 2;
			float Ypanel = Screen.height / 2;
		
			if (GUI.Button(new Rect(Xbutton * 0,Ypanel * 1.3f,Xbutton,Ybutton),"",sidedecal1))
			{
				ObscuredPrefs.SetInt("sidedecal", 0);
				audio.PlayOneShot(button);
				
			}
			if (GUI.Button(new Rect(Xbutton * 1,Ypanel * 1.3f,Xbutton,Ybutton),"",sidedecal2))
			{
				ObscuredPrefs.SetInt("sidedecal",  1);
				audio.PlayOneShot(button);
				
			}
			if (GUI.Button(new Rect(Xbutton * 2,Ypanel * 1.3f,Xbutton,Ybutton),"",sidedecal3))
			{
				ObscuredPrefs.SetInt("sidedecal", 2);
				audio.PlayOneShot(button);
				
			}
			

			
			// The selected button is drawn again after all three so its enlarged overflow paints
			// over its neighbours; these results are ignored.
			if ( ObscuredPrefs.GetInt("sidedecal") == 0 )
			{
				GUI.Button(new Rect(Xbutton * 0 ,Ypanel * 1.3f,Xbutton,Ybutton),"",sidedecal1);
			}
			if ( ObscuredPrefs.GetInt("sidedecal") == 1 )
			{
				GUI.Button(new Rect(Xbutton * 1 ,Ypanel * 1.3f,Xbutton,Ybutton),"",sidedecal2);
			}
			if ( ObscuredPrefs.GetInt("sidedecal") == 2 )
			{
				GUI.Button(new Rect(Xbutton * 2 ,Ypanel * 1.3f,Xbutton,Ybutton),"",sidedecal3);
			}
			
		}
		
	}
}
