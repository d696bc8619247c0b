/*
 * Handles menu navigation. Each Open method plays its clip on BGMPlayer and asks MenuManager for a
 * scene, and Escape returns to the main menu from any scene not named MainMenu. Starting a game
 * shows a register prompt to unregistered players unless they chose to skip it.
 */
namespace Mirage
{
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

	public class Menu_StartButton : MonoBehaviour
	{
		[SerializeField]
		AudioClip onGarage, onMechanics, onLoading, onMainMenu;

		[SerializeField]
		GameObject registerPromptWindow;

		[SerializeField]
		tk2dTextMesh registerPromptTextArea;

		[SerializeField]
		TextAsset
			onHighScorePrompt,
			regularPrompt;

		bool registerLater = false;

		/// <summary>
		/// registerLater lets a single start through without registration and is reset afterwards,
		/// so the next start by an unregistered player prompts again.
		/// </summary>
		void StartGame()
		{
			if(registerLater || NetManager.instance.PlayerIsRegistered())
			{
				BGMPlayer.instance.PlayOneShot(onLoading);
				MenuManager.instance.ChangeScene(EnumCurrentScene.INGAME);
				registerLater = false;
				return;
			}

			ShowRegisterPrompt();
		}

		void OpenGarage()
		{
			BGMPlayer.instance.PlayOneShot(onGarage);
			MenuManager.instance.ChangeScene(EnumCurrentScene.GARAGE);
		}

		void OpenMechanics()
		{
			BGMPlayer.instance.PlayOneShot(onMechanics);
			MenuManager.instance.ChangeScene(EnumCurrentScene.MECHANICS);
		}

		void Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape) && !Application.loadedLevelName.Equals("MainMenu"))
			{
				OpenMainMenu();
				return;
			}
		}

		void OpenMainMenu()
		{
			BGMPlayer.instance.PlayOneShot(onMainMenu);
			MenuManager.instance.ChangeScene(EnumCurrentScene.MAINMENU);
		}

		void ShowRegisterPrompt()
		{
			registerPromptWindow.SetActive(true);
			registerPromptTextArea.text = regularPrompt.text;
			BGMPlayer.instance.UpdateMuting();
		}

		void CancelRegisterPrompt()
		{
			// This must be set before StartGame, so that call loads the game instead of reopening
			// the prompt.
			this.registerLater = true;
			this.HideRegisterPrompt();
			StartGame();
		}

		void HideRegisterPrompt()
		{
			registerPromptWindow.SetActive(false);
		}
	}

}
