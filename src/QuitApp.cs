/*
 * Handles the Escape key in LateUpdate. If a registration, leaderboard, settings or message panel
 * is open, it closes the leaderboard when that can be hidden, or else the settings; with none open
 * it toggles the quit panel.
 */
using UnityEngine;

public class QuitApp : MonoBehaviour {


	//--------Objects--------
	[SerializeField] GameObject panel;

	// Use this for initialization
	void Start () {
	
	}

	void LateUpdate(){

		LeaderboardUpdater lBUpdater = FindObjectOfType<LeaderboardUpdater> ();
		SettingsUpdater sUpdater = FindObjectOfType<SettingsUpdater> ();

		if (Input.GetKeyDown (KeyCode.Escape)) {
						if (ActiveMenuExists ()) {
								// A leaderboard still waiting on a request stays open. Escape then
								// closes settings if active, and does nothing while only
								// registration or the message panel is open.
								if (lBUpdater && lBUpdater.active && lBUpdater.CanHide ()) {
										lBUpdater.Hide ();	
								} else if (sUpdater && sUpdater.active) {
										sUpdater.Hide ();
								}
						} else if(panel.activeSelf == false){
							Show();
						} else{
							Hide();
						}
				}


	}

	bool ActiveMenuExists() {
		RegistrationUpdater regUpdater = FindObjectOfType<RegistrationUpdater> ();
		LeaderboardUpdater lBUpdater = FindObjectOfType<LeaderboardUpdater> ();
		SettingsUpdater sUpdater = FindObjectOfType<SettingsUpdater> ();
		return (regUpdater && regUpdater.active)
			|| (lBUpdater && lBUpdater.active) 
			|| (sUpdater && sUpdater.active) 
			|| Mirage.MenuManager.instance.messagePanel.active;
	}

	void QuitApplication(){
		Application.Quit();

	}

	void Show(){
		
		panel.SetActive(true);
		
		BGMPlayer.instance.UpdateMuting();
		
	}

	
	void Hide(){
		
		panel.SetActive(false);
		
		

	}
}
