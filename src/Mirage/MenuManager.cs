/*
 * Runs the start screen and scene changes as a persistent singleton, set up the same way as
 * InputManager. On start it listens for InputManager clicks, hides the message panel and, for a
 * registered player, syncs or re-posts data through NetManager. Update closes the panel and shows
 * the blinker once syncing ends. A click with no panel open goes to the main menu through
 * ChangeScene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Mirage{
	public class MenuManager : MonoBehaviour {

		private static MenuManager _instance;
		public static MenuManager instance { 
			get { 
				if (!_instance) { 
					_instance = FindObjectOfType(typeof(MenuManager)) as MenuManager; 
					if (!_instance) { 
						_instance = new GameObject("_MenuManager").AddComponent<MenuManager>(); 
					} 
					DontDestroyOnLoad(_instance.gameObject); 
				} 
				return _instance; 
			} 
		}

		[SerializeField]
		private EnumCurrentScene currentScene;

		[SerializeField]
		private AudioClip onTapSound;

		public MessagePanel messagePanel;

		public GameObject startBlinker;


		void Awake()
		{
			if (_instance == null) {
				_instance = this;
				DontDestroyOnLoad(this);
			}
			else {
				if (this != _instance) {
					Destroy(gameObject);
				}
			}
			
			// This also runs for a duplicate that is about to be destroyed, because Destroy takes
			// effect only at the end of the frame.
			Time.timeScale = 1.0f;
		}
		
		void Start() {

			currentScene = EnumCurrentScene.START;
			InputManager.InputEvent += OnInputEvent;

			if(messagePanel != null) {
				messagePanel.HidePanel();
			}

			// If the last PostCoins call succeeded, the data is synced; otherwise it is posted
			// again.
			if(NetManager.instance.PlayerIsRegistered()) {
				if(NetManager.instance.NetCallSuccess(NetManager.NetCall.PostCoins)) {
					NetManager.instance.SyncData();
				}
				else {
					NetManager.instance.PostData();
				}
			}
		}
		
		/// <summary>
		/// InputEvent is static, so the handler must be removed here, or the event keeps calling
		/// into this destroyed object.
		/// </summary>
		void OnDestroy() {
			InputManager.InputEvent -= OnInputEvent;
		}
		
		void Update () {
			switch (currentScene) {
			case EnumCurrentScene.START:

				// Checked every frame: once NetManager stops syncing, an open panel is closed and
				// the start blinker is shown.
				if(!NetManager.instance.IsSyncing() && messagePanel != null && messagePanel.active) {
					messagePanel.HidePanel();
					
					SetBlinkerActive(true);
				}
							
				break;
			}
		}




		public void SetBlinkerActive(bool active)
		{
			// The bool check skips a missing or destroyed blinker, and SetActive is called only
			// when the state actually changes.
			if(startBlinker && startBlinker.activeSelf != active) {
				startBlinker.SetActive(active);
			}
		}
		
		private void OnInputEvent(EnumInputEvents inputEvt)
		{
			switch (currentScene) {
			case EnumCurrentScene.START:
				switch (inputEvt) {
				case EnumInputEvents.Click:
					
					// An open panel blocks the tap. After the tap, inputEnabled false keeps
					// further clicks from reaching any InputEvent listener.
					if(messagePanel == null || !messagePanel.active) {
						
						ChangeScene(EnumCurrentScene.MAINMENU);
						InputManager.instance.inputEnabled = false;
						BGMPlayer.instance.PlayOneShot(onTapSound);

						if(messagePanel != null) {
							messagePanel.HidePanel();
						}
						SetBlinkerActive(false);
					}

					break;
				}
				break;
			case EnumCurrentScene.MAINMENU:
				switch (inputEvt) {
				case EnumInputEvents.Click:
					
					break;
				}
				break;
			}
		}

		private void OnStartGameClicked ()
		{
			Debug.Log("start game");
			ChangeScene(EnumCurrentScene.INGAME);
		}
		
		private void OnGarageClicked ()
		{
			Debug.Log("garage");
			ChangeScene(EnumCurrentScene.GARAGE);
		}
		
		private void OnOptionsClicked ()
		{
			Debug.Log("options");
		}
		
		private void OnLeaderboardsClicked ()
		{
			Debug.Log("leaderboards");
		}

		public void ChangeScene(EnumCurrentScene newScene) {

			// currentScene is set before loading, so a value with no case still updates GetScene
			// without loading anything. Each menu target is written to the "scene" pref before the
			// "Loading" scene loads. INGAME and LOADING both store "gameplay", and only START
			// loads its scene directly.
			currentScene = newScene;

			switch (newScene) {
			case EnumCurrentScene.START:
				Application.LoadLevel("Start");
				
				break;
			case EnumCurrentScene.MAINMENU:
				ObscuredPrefs.SetString("scene", "MainMenu");
				Application.LoadLevel("Loading");
				break;
			case EnumCurrentScene.GARAGE:
				ObscuredPrefs.SetString("scene", "Garage");
				Application.LoadLevel("Loading");
				break;
			case EnumCurrentScene.MECHANICS:
				ObscuredPrefs.SetString("scene", "Mechanics");
				Application.LoadLevel("Loading");
				break;
			case EnumCurrentScene.INGAME:
			case EnumCurrentScene.LOADING:
				ObscuredPrefs.SetString("scene", "gameplay");
				Application.LoadLevel("Loading");
				break;
			}
		}
		
		public EnumCurrentScene GetScene ()
		{
			return currentScene;
		}

	}
}
