/*
 * Keeps one Facebook manager alive across scenes, starts the Facebook SDK, logs the player in and
 * copies their profile into public string fields. The flags (fbInit, fbLoggedIn, hasFBInfo and
 * others) record progress for other code to read. InitializeCallback starts Login by itself when
 * attemptingToLogin was already set, so a login can be requested before init ends. LoginCallback
 * requests the profile only after a login with a user id, and UserCallBack fills the fields.
 * Progress and results go to MenuManager's message panel.
 */
using UnityEngine;
using Facebook;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
 
namespace Mirage
{
	public class FB_Manager : MonoBehaviour {
 
		private static FB_Manager _instance;
		/// <summary>
		/// Finds a component already in the scene or creates a new GameObject with one, then keeps
		/// it across scene loads, so this getter never returns null.
		/// </summary>
		public static FB_Manager instance {
			get {
				if (_instance == null) 
				{
					_instance = GameObject.FindObjectOfType<FB_Manager>();
					if(_instance == null)
					{
						GameObject fb_managerGO = new GameObject("_FB_Manager");
						_instance = fb_managerGO.AddComponent<FB_Manager>();
					} 
					DontDestroyOnLoad(_instance.gameObject);
				}
				return _instance;
			}
		}
		/// <summary>
		/// The first instance becomes the singleton; any later duplicate destroys its whole
		/// GameObject.
		/// </summary>
		void Awake(){
			if (_instance == null) 
			{
				_instance = this;
				DontDestroyOnLoad (this);
			} else if (this != _instance) {
				Destroy(gameObject);
			}
			// The property reads the saved ID and the setter writes that same value back to
			// ObscuredPrefs.
			playerFB_ID = ObscuredPrefs.GetString("playerFB_ID");
 
		}
 
		[HideInInspector]
		public bool fbInit;

		[HideInInspector]
		public bool fbLoggedIn;

		[HideInInspector]
		public bool attemptingToLogin;
		[HideInInspector]
		public bool loginAttemptFinished;
		[HideInInspector]
		public bool hasFBInfo;
		[HideInInspector]
		public bool attemptingToGetFBInfo;
 
		private string currentMessage;
		
		/// <summary>
		/// Stored only in ObscuredPrefs, so the ID persists between sessions, while the name,
		/// email, address and contact fields start empty each run.
		/// </summary>
		public string playerFB_ID{ get{ return ObscuredPrefs.GetString("playerFB_ID"); } set{ ObscuredPrefs.SetString("playerFB_ID", value); } }
		public string playerFirstName = string.Empty;
		public string playerLastName = string.Empty;
		public string playerEmail = string.Empty;
		public string playerAddress = string.Empty;
		public string playerContact = string.Empty;

		public void Initialize(){
 
			FB.Init( InitializeCallback, OnHideUnity );
			currentMessage = "Initializing Facebook\nConnection";
			Debug.Log ( currentMessage );
		} // Initialize
 
		private void InitializeCallback(){
 
		    currentMessage = "FB.Init completed...";
			fbInit = true;
			// A login asked for during init resumes here.
			if( attemptingToLogin ) Login ();
		} // InitializeCallback
 
		public void Login(){
			MenuManager.instance.messagePanel.ShowPanel( EnumMessagePanelType.CANCEL, "Logging into Facebook...", true );
			Debug.Log ( "Logging into FB..." );
		    FB.Login( "email,publish_actions" , LoginCallback );
			loginAttemptFinished = false;
		} // Login
 
		private void LoginCallback( FBResult fbResult ){
			loginAttemptFinished = true;
			string loginMessage = string.Empty;
 
			if( fbResult.Error != null ){
				loginMessage = "Error Response:\n" + fbResult.Error;
			}else if( FB.UserId != string.Empty ) {
				loginMessage = "Login was successful!"; 
				var dict = JSON.Parse( fbResult.Text );
				print (dict);
				fbLoggedIn = true;
				if( fbLoggedIn )
					FB.API( "me?fields=id,first_name,last_name,location,email", Facebook.HttpMethod.GET, UserCallBack );
			}else{
				loginMessage = "Login cancelled by Player";
			}
			MenuManager.instance.messagePanel.ShowPanel( EnumMessagePanelType.CONFIRM, loginMessage, true );
			Debug.Log( loginMessage );
		}
 
		private void UserCallBack(FBResult result) {
			var dict = JSON.Parse( result.Text );
			print (dict);
			// SimpleJSON's ToString keeps the quotes around a string, so Trim removes them:
			// "\"123\"" becomes 123.
			playerFB_ID = dict [ "id" ].ToString().Trim(new char[]{'"'});
			playerFirstName = dict [ "first_name" ].ToString().Trim(new char[]{'"'});
			playerLastName = dict [ "last_name" ].ToString().Trim(new char[]{'"'});
			playerEmail = dict [ "email" ].ToString().Trim(new char[]{'"'});
			// The location value is a nested object, and only its name is kept.
			playerAddress = dict [ "location" ][ "name" ].ToString().Trim(new char[]{'"'});
			// The profile request does not return this value, so it is set to a fixed string.
			playerContact = "09000000000";

			print ( "playerFB_ID: " + playerFB_ID );
			print ( "playerFirstName: " + playerFirstName );
			print ( "playerLastName: " + playerLastName );
			print ( "playerEmail: " + playerEmail );
			print ( "playerAddress: " + playerAddress );

			hasFBInfo = true;
			MenuManager.instance.messagePanel.ShowPanel( EnumMessagePanelType.CONFIRM, "Getting FB Info...", true );
		}
 
		void OnHideUnity( bool isGameShown ){
			Debug.Log ( "Is game showing? " + isGameShown );
		}

		void CallFBLogout() {
			FB.Logout();
		}
	}
}
