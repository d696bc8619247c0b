/*
 * Connects to Facebook from a simple IMGUI overlay: the title-page button starts FB.Init, whose
 * callback starts login, and LoginCallback records the outcome in msg and the static ok flag. Once
 * logged in, OnGUI requests the user's first name, id and email and shows a window whose label
 * shows the parsed id.
 */
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;
      
      public class FBConnect : MonoBehaviour
      {
          public string get_data;
          public string msg = "connecting..";

		
		public static bool ok = false;
		public string fbname;
		public string id;
		public Rect registrationForm;
		
	void Start (){

		float w = Screen.width * 0.9f ;
		float h = Screen.height * 0.6f ;
       
		// Centers a box 90% of the screen wide and 60% tall; at 1920x1080 the box is 1728x648,
		// placed at (96, 216).
		registrationForm = new Rect(Screen.width/2 - w/2,Screen.height/2-h/2,w, h) ;
	
	}

        void CallFBInit()
        {
            FB.Init(OnInitComplete, OnHideUnity); 
        }
 
        void OnInitComplete()
        {
	
            CallFBLogin();
        }
 
        void OnHideUnity(bool isGameShown)
        {
           
        }
 
    
      
        void CallFBLogin()
        {

             FB.Login("email,publish_actions", LoginCallback); 
        }

	void LoginCallback(FBResult result) {
		if (result.Error != null){
			msg = "error";
		}
		else if (!FB.IsLoggedIn){
			msg = "canceled";
		}
		else {
			msg = "Login was successful!";
			ok = true;
		}

	}
 
void OnGUI()
	{
		if(FB.IsLoggedIn) {
			// OnGUI can run several times a frame, and this request is made on each pass while the
			// user is logged in.
			FB.API("me?fields=first_name,id,email", HttpMethod.GET, UserCallBack);
			GUI.Window(0, registrationForm, RegistrationForm, "Register");
		}
		else{
			GUI.Label(new Rect(150,0,100,100), "not yet connected");
		}
		if(GameManagerMainMenu.state == "title page"){
			if(GUI.Button(new Rect(0,0,100,70), "Connect to Facebook")) {
				CallFBInit();
				msg = "connecting...";
			}
		}
		GUI.Label(new Rect(0,0,100,100), msg);
	}
	
	
void UserCallBack(FBResult result)
	{
		if (result.Error != null)
			{get_data = result.Text;}
		else
			{get_data = result.Text;}
			// The response is read as a JSON object, and the three fields are then looked up by
			// key.
			var myDictionary = 	Json.Deserialize(get_data) as System.Collections.IDictionary;
			fbname=  myDictionary["first_name"].ToString() + "\n" + myDictionary["id"].ToString() + "\n" + myDictionary["email"].ToString();
			id = myDictionary["id"].ToString() + "asdf";	
	}
	
void RegistrationForm(int id) {
		// The label shows the id field, not the window id passed by GUI.Window.
		GUI.Label(new Rect(0, 0, registrationForm.width, 100), "ID: " + this.id);	
	}


}
