using UnityEngine;

/// <summary>
/// Settings panel whose two toggle groups map index muteValue to muted and any other index to
/// unmuted.
/// </summary>
public class SettingsUpdater : MonoBehaviour {
	
	
	[SerializeField]
	private tk2dUIToggleButtonGroup sfx;
	[SerializeField]
	private tk2dUIToggleButtonGroup bgm;
	
	[SerializeField]
	private int muteValue = 1;
	[SerializeField]
	private int unmuteValue;
	
	[SerializeField]
	private GameObject menuObject;
	
	[SerializeField]
	private GameObject modal;
	public bool active;
	// Use this for initialization
	void Start () {
		// Syncs the toggles to the saved state so the panel opens showing the current settings.
		// Both are read first: each index change sends UpdateSettings, which saves both toggles.
		bool sfxMuted = Mirage.GameSettingsManager.instance.GetSFXMuted();
		bool bgmMuted = Mirage.GameSettingsManager.instance.GetBGMMuted();
		if(sfxMuted) {
			sfx.SelectedIndex = muteValue;
		} else {
			sfx.SelectedIndex = unmuteValue;
		}
		
		if(bgmMuted) {
			bgm.SelectedIndex = muteValue;
		} else {
			bgm.SelectedIndex = unmuteValue;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void Show() {
		active = true;
		menuObject.SetActive(true);
		modal.SetActive(true);
	}
	
	public void Hide() {
		active = false;
		menuObject.SetActive(false);
		modal.SetActive(false);
	}
	
	private void UpdateSettings() {
		
		// Each call saves the setting and refreshes muting, so both are written even if only one
		// changed.
		Mirage.GameSettingsManager.instance.MuteSFX(sfx.SelectedIndex == muteValue);
		Mirage.GameSettingsManager.instance.MuteBGM(bgm.SelectedIndex == muteValue);
		print ("UPDATE SETTINGS");
	}
	
}
