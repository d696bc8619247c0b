/*
 * Draws an on-screen test panel for the game's web API and FB calls. OnGUI draws call buttons on
 * the left that set currentNetCall, input fields on the right for that call, and a Send Data
 * button that starts OnSendDataClicked. That coroutine builds a hashed form with Basic
 * authentication, posts it, and hands the request to WaitForRequest, which writes the reply into
 * result for the bottom text area. The FB login and info buttons report into result through their
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class NetTest : MonoBehaviour{
	
	public string url;
	public string hashCode;
	public string apiUser = "USERNAME";
	public string apiPassword = "PASSWORD";

	/// <summary>
	/// Selects both the input fields OnGUI draws and the endpoint and form fields OnSendDataClicked
	/// builds.
	/// </summary>
	public enum NetCall {
		Register,
		Highscore,
		CarColor,
		Coins,
		Leaderboard,
		FBLogin
	}

	//for testing
	public struct Rank {
		public string id;
		public string name;
		public string rank;
		public string highscore;
		public string user; //facebook_id
	}

	/// <summary>
	/// Starts as Register, the first enum value, so the registration fields show at launch.
	/// </summary>
	NetCall currentNetCall;

	/// <summary>
	/// Start skips initialising when this is already true.
	/// </summary>
	[SerializeField]
	bool fbInit;

	[SerializeField]
	bool fbLoggedIn;


	/// <summary>
	/// Shared by every call type, so text typed for one call stays when another is picked: an ID
	/// entered under Register is also value1 for Highscore.
	/// </summary>
	private string value1 = string.Empty;
	private string value2 = string.Empty;
	private string value3 = string.Empty;
	private string value4 = string.Empty;
	private string value5 = string.Empty;
	private string value6 = string.Empty;

	/// <summary>
	/// Most replies replace this text, but the login steps append to it.
	/// </summary>
	private string result = string.Empty;

	private string fbResult = string.Empty;

	[SerializeField]
	private string userToken = string.Empty;

	void Start() {

		if(!fbInit) {
			FB.Init(OnInitComplete, OnHideUnity, null);
			result = "Initializing FB plugin...";
		}
		
	}

	private void OnInitComplete()
	{
		result = "FB.Init completed...";
		fbInit = true;
		
	}

	/// <summary>
	/// Immediate-mode GUI runs several times a frame. Each Button returns true only for the click
	/// event, and each TextField's return value must be stored back or the typed text is lost.
	/// </summary>
	void OnGUI()
	{
	
		if(GUI.Button(new Rect(0, 0, 150, 50), "Register")) {
			currentNetCall = NetCall.Register;
		}
	

		if(GUI.Button(new Rect(0, 50, 150, 50), "Highscore")) {
			currentNetCall = NetCall.Highscore;
		}

		if(GUI.Button(new Rect(0, 100, 150, 50), "CarColor")) {
			currentNetCall = NetCall.CarColor;
		}

		if(GUI.Button(new Rect(0, 150, 150, 50), "Coins")) {
			currentNetCall = NetCall.Coins;
		}

		if(GUI.Button(new Rect(0, 200, 150, 50), "Leaderboard")) {
			currentNetCall = NetCall.Leaderboard;
		}


		// The login button appears only after init completes, and it disappears once LoginCallback
		// reports success.
		if(fbInit && !fbLoggedIn)
		{
			if (GUI.Button(new Rect(0, 250, 150, 50), "FB Login"))
			{
				currentNetCall = NetCall.FBLogin;
				CallFBLogin();
			}
		}

		switch (currentNetCall) {
		case NetCall.Register:
		
			GUI.Label(new Rect(Screen.width-150,0,150,20), "ID:");
			value1 = GUI.TextField(new Rect(Screen.width-150, 20, 150, 20), value1);

			GUI.Label(new Rect(Screen.width-150,40,150,20), "First Name:");
			value2 = GUI.TextField(new Rect(Screen.width-150, 60, 150, 20), value2);

			GUI.Label(new Rect(Screen.width-150,80,150,20), "Last Name:");
			value3 = GUI.TextField(new Rect(Screen.width-150, 100, 150, 20), value3);

			GUI.Label(new Rect(Screen.width-150,120,150,20), "Email:");
			value4 = GUI.TextField(new Rect(Screen.width-150, 140, 150, 20), value4);

			GUI.Label(new Rect(Screen.width-150,160,150,20), "Address:");
			value5 = GUI.TextField(new Rect(Screen.width-150, 180, 150, 20), value5);

			GUI.Label(new Rect(Screen.width-150,200,150,20), "Contact:");
			value6 = GUI.TextField(new Rect(Screen.width-150, 220, 150, 20), value6);

			break;
		case NetCall.Highscore:

			GUI.Label(new Rect(Screen.width-150,0,150,20), "ID:");
			value1 = GUI.TextField(new Rect(Screen.width-150, 20, 150, 20), value1);
			
			GUI.Label(new Rect(Screen.width-150,40,150,20), "Highscore:");
			value2 = GUI.TextField(new Rect(Screen.width-150, 60, 150, 20), value2);
			
			break;
		case NetCall.CarColor:
			
			GUI.Label(new Rect(Screen.width-150,0,150,20), "ID:");
			value1 = GUI.TextField(new Rect(Screen.width-150, 20, 150, 20), value1);
			
			GUI.Label(new Rect(Screen.width-150,40,150,20), "CarColor:");
			value2 = GUI.TextField(new Rect(Screen.width-150, 60, 150, 20), value2);

			break;
		case NetCall.Coins:
			
			GUI.Label(new Rect(Screen.width-150,0,150,20), "ID:");
			value1 = GUI.TextField(new Rect(Screen.width-150, 20, 150, 20), value1);
			
			GUI.Label(new Rect(Screen.width-150,40,150,20), "Coins:");
			value2 = GUI.TextField(new Rect(Screen.width-150, 60, 150, 20), value2);
			
			break;
		case NetCall.Leaderboard:
			
			GUI.Label(new Rect(Screen.width-150,0,150,20), "ID:");
			value1 = GUI.TextField(new Rect(Screen.width-150, 20, 150, 20), value1);

			break;
		case NetCall.FBLogin:
			// Get Info and Get Friends appear only after login, and their replies reach result
			// through APICallback.
			if(fbLoggedIn) {
				
				if(GUI.Button(new Rect(Screen.width-150, 0, 150, 20), "Get Info")) {
					FB.API("me", Facebook.HttpMethod.GET, APICallback);
				}

				if(GUI.Button(new Rect(Screen.width-150, 40, 150, 20), "Get Friends")) {
					FB.API("me/friends", Facebook.HttpMethod.GET, APICallback);
				}
			}
			break;
		}

		// FBLogin works through its own buttons, so Send Data is hidden for it.
		if(currentNetCall != NetCall.FBLogin)
		{
			if(GUI.Button(new Rect(Screen.width/2 - 100, Screen.height-130, 200, 50), "Send Data")) {
				StartCoroutine(OnSendDataClicked());
			}
		}
		
		GUI.TextArea(new Rect(0, Screen.height-80, Screen.width, 80), result);
		

	}

	/// <summary>
	/// The hash is Utils.Md5Sum of the call's values joined in form order, followed by hashCode.
	/// For Highscore with ID "42" and score "100", it hashes "42100" followed by hashCode.
	/// Leaderboard computes no hash, so its hash field is sent empty.
	/// </summary>
	IEnumerator OnSendDataClicked() {

		string apiName = string.Empty;
		WWWForm form = new WWWForm();
		string hashStr = string.Empty;

		switch (currentNetCall) {
		case NetCall.Register:
			apiName = "/dashboard/api/registration/user/";
			form.AddField("fb_id", value1);
			form.AddField("firstname", value2);
			form.AddField("lastname", value3);
			form.AddField("email", value4);
			form.AddField("address", value5);
			form.AddField("contactnumber", value6);
			hashStr = Utils.Md5Sum(value1+value2+value3+value4+value5+value6+hashCode);
		
			break;
		case NetCall.Highscore:
			apiName = "/dashboard/api/stats/highscore/";
			form.AddField("fb_id", value1);
			form.AddField("highscore", value2);
			hashStr = Utils.Md5Sum(value1+value2+hashCode);
			break;
		case NetCall.CarColor:
			apiName = "/dashboard/api/stats/carcolor/";
			form.AddField("fb_id", value1);
			form.AddField("car_color", value2);
			hashStr = Utils.Md5Sum(value1+value2+hashCode);
			break;
		case NetCall.Coins:
			apiName = "/dashboard/api/stats/coins/";
			form.AddField("fb_id", value1);
			form.AddField("coins", value2);
			hashStr = Utils.Md5Sum(value1+value2+hashCode);
			break;
		case NetCall.Leaderboard:
			apiName = "/dashboard/api/stats/leaderboard/format/json";
			form.AddField("fb_id", value1);
			
			break;
		case NetCall.FBLogin:
			if(!fbInit)
			{
				FB.Init(OnInitComplete, OnHideUnity, null);
			}
			else
			{
				if(!fbLoggedIn)
				{
					CallFBLogin();
				}
				else
				{
					result = "Already logged into FB";
				}

			}
			break;
		}

		Debug.Log(hashStr);
		form.AddField("hash", hashStr);
		
			

		// form.headers carries the form's content type. The Authorization header adds Basic
		// credentials: the Base64 of the ASCII text apiUser, a colon, then apiPassword.
		Hashtable headers = form.headers;
		byte[] rawData = form.data;
		headers["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(apiUser + ":" + apiPassword));

		WWW www = new WWW(url + apiName, rawData, headers);

		// The call type is passed by value, so the reply is parsed for the call that was sent even
		// if another button is pressed while waiting.
		yield return StartCoroutine(WaitForRequest(www, currentNetCall));
	}


	IEnumerator WaitForRequest(WWW www, NetCall call) {

		// Yielding the WWW suspends until the request finishes; a null error means success.
		yield return www;

		if(www.error == null) {

			if(call == NetCall.Leaderboard) {
				
				string what = www.data;
			
				result = string.Empty;
				
				
				// The reply must hold data.top and data.rank arrays. Each Rank array is sized from
				// its Count, only the first rank entry is read, and an empty rank array is
				// skipped. The values are only printed to the console, so result stays empty for
				// this call.
				JSONNode N = JSON.Parse(www.data);
				
				Rank[] topData = new Rank[N["data"]["top"].Count];
				
				Rank[] currRank = new Rank[N["data"]["rank"].Count];
			
				if(N["data"]["rank"].Count != 0) {
					currRank[0].rank = N["data"]["rank"][0]["rank"].Value;
					currRank[0].name = N["data"]["rank"][0]["name"].Value;
					currRank[0].highscore = N["data"]["rank"][0]["highscore"].Value;
					currRank[0].user = N["data"]["rank"][0]["user"].Value;
					
					print ("currRank[0].rank: " + currRank[0].rank);
					print ("currRank[0].name: " + currRank[0].name);
					print ("currRank[0].highscore: " + currRank[0].highscore);
					print ("currRank[0].user: " + currRank[0].user);
				}

				for(int i=0; i < N["data"]["top"].Count; ++i) {
					topData[i].rank = N["data"]["top"][i]["rank"].Value;
					topData[i].name = N["data"]["top"][i]["name"].Value;
					topData[i].highscore = N["data"]["top"][i]["highscore"].Value;
					topData[i].user = N["data"]["top"][i]["user"].Value;
					
					print ("fb_data["+i+"].rank: " + topData[i].rank);
					print ("fb_data["+i+"].name: " + topData[i].name);
					print ("fb_data["+i+"].highscore: " + topData[i].highscore);
					print ("fb_data["+i+"].user: " + topData[i].user);
				}
				
			}
			else {
				result = www.data;
			}
			
			
			
		}
		
		else {

			result = www.error;
			
			
		}
		
	}


	void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	/// <summary>
	/// Asks for the email and publish_actions permissions; LoginCallback receives the outcome.
	/// </summary>
	void CallFBLogin()
	{
		result += "\nLogging into FB...";
		FB.Login("email,publish_actions", LoginCallback);
	}
	
	/// <summary>
	/// Checks for an error first, then treats a missing login as a cancel. Only success sets
	/// fbLoggedIn, which swaps the login button for the info buttons. The reason is appended after
	/// the message CallFBLogin wrote.
	/// </summary>
	void LoginCallback(FBResult fbResult)
	{

		string reason = String.Empty;

		if (fbResult.Error != null) {
			reason = "Error Response:\n" + fbResult.Error;
		}
		else if (!FB.IsLoggedIn) {
			reason = "Login cancelled by Player";
		}
		else {
			reason = "Login was successful!";
			fbLoggedIn = true;
		}

		result += reason;
		
	}

	void APICallback(FBResult fbResult)
	{
		// Shows the error text when there is one, otherwise the response text, replacing earlier
		// output.
		result = fbResult.Error != null ? fbResult.Error : fbResult.Text;
	}

	void CallFBLogout()
	{
		FB.Logout();
	}
}
