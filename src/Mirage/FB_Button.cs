/*
 * Shows either a Facebook login button or a greeting, depending on whether the player is
 * registered, and initializes the FB manager at start if needed. A click marks a login as in
 * progress, then either initializes the manager or logs in, shows the registration updater and
 * hides the prompt window. Each frame, if a login is in progress and the CANCEL-type message panel
 * has been closed, the attempt is cancelled and both FB flags are cleared.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Mirage
{
	public class FB_Button : MonoBehaviour
	{
		[SerializeField]
		private RegistrationUpdater updater;

		[SerializeField]
		private GameObject fbButton;

		[SerializeField]
		private GameObject regPromptWindow;

		[SerializeField]
		private tk2dTextMesh playerName;

		private void Start()
		{
			if (!FB_Manager.instance.fbInit)
			{
				FB_Manager.instance.Initialize();
			}
		}

		private void Update()
		{
			if (!MenuManager.instance.messagePanel.active && MenuManager.instance.messagePanel.type == EnumMessagePanelType.CANCEL && FB_Manager.instance.attemptingToLogin)
			{
				FB_Manager.instance.attemptingToLogin = false;
				FB_Manager.instance.hasFBInfo = false;
				updater.Cancel();
			}
			UpdateButtonArea();
		}

		public void UpdateButtonArea()
		{
			if (fbButton)
			{
				fbButton.SetActive(!NetManager.instance.PlayerIsRegistered());
			}
			if (playerName)
			{
				playerName.gameObject.SetActive(NetManager.instance.PlayerIsRegistered());
				// The greeting is rebuilt every frame from the playerFirstName key in obscured
				// prefs, even while it is hidden.
				playerName.text = "Hi " + ObscuredPrefs.GetString("playerFirstName") + "!";
			}
		}

		private void OnButtonClicked()
		{
			FB_Manager.instance.attemptingToLogin = true;
			if (!FB_Manager.instance.fbInit)
			{
				MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CANCEL, "Initializing Facebook\nConnection", true);
				FB_Manager.instance.hasFBInfo = false;
				FB_Manager.instance.Initialize();
			}
			else
			{
				FB_Manager.instance.Login();
			}
			updater.Show();
			if (regPromptWindow)
			{
				regPromptWindow.SetActive(false);
			}
		}
	}
}
