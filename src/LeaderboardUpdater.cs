/*
 * Shows the online leaderboard and coordinates NetManager requests with the wait, failure and
 * board modals. If the highscore call has not yet succeeded, Show sends the score first and then
 * requests a sync. Update polls each frame: it moves from sending to syncing once NetManager stops
 * waiting, then fills the rows from server data or else from a copy kept in ObscuredPrefs.
 * UpdateLeaderBoard writes that copy under "topTen[i].*" and "user.*" keys, storing booleans as
 * bool.ToString(). LoadLocalLeaderBoard reads them back by comparing with true.ToString().
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class LeaderboardUpdater : MonoBehaviour
{	
	public LeaderboardRow[] rows;
	public LeaderboardRow playerRow;

	public GameObject leaderBoard;
	public GameObject waitModal;
	public GameObject failedUpdateModal;
	public GameObject showModal;
	/// <summary>
	/// Poll flags for Update, where sendingScore is checked first; CanHide reports whether both are
	/// clear.
	/// </summary>
	bool sendingScore;
	bool syncRequested;
	
	public bool active;
	// Use this for initialization
	void Start ()
	{
		// The cached board loads at start only when one was saved, so an empty cache raises no
		// message.
		if (NetManager.instance.PlayerIsRegistered () && ObscuredPrefs.GetInt ("topTen.Length") > 0) {
			LoadLocalLeaderBoard ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (sendingScore) {
			SendingScore ();
		} else if (syncRequested) {
			SyncLeaderBoard ();
		}
	}

	void Show ()
	{

		active = true;
		if (!NetManager.instance.PlayerIsRegistered ()) {
			Mirage.MenuManager.instance.messagePanel.ShowPanel (EnumMessagePanelType.CONFIRM, "Please Register to\nview Leaderboard", true);
		} else if (!NetManager.instance.NetCallSuccess (NetManager.NetCall.Highscore)) {
			RequestSendScore ();

		} else {
			RequestSync ();
		}
	}
	
	void RequestSendScore ()
	{
		
		waitModal.SetActive (true);
		sendingScore = true;
		NetManager.instance.SendScore ();
		
		BGMPlayer.instance.UpdateMuting ();
	}
	
	void RequestSync()
	{
		waitModal.SetActive(true);
		// Clearing sendingScore hands polling over to SyncLeaderBoard on the next Update.
		sendingScore = false;
		syncRequested = true;
		print ("SyncLeaderBoard");
		NetManager.instance.ConnectToLeaderBoard ();
		BGMPlayer.instance.UpdateMuting();
	}

	public bool CanHide() {
		return !sendingScore && !syncRequested;
	}

	public void Hide ()
	{
		active = false;
		// Clearing syncRequested stops a later poll from reopening the board.
		syncRequested = false;
		leaderBoard.SetActive (false);
		showModal.SetActive (false);
	}

	void CancelSync()
	{
		sendingScore = false;
		syncRequested = false;
		waitModal.SetActive (false);
		failedUpdateModal.SetActive(true);
		showModal.SetActive (false);
		BGMPlayer.instance.UpdateMuting ();
	}

	void HideFailedDialog()
	{
		waitModal.SetActive (false);
		leaderBoard.SetActive (true);
		showModal.SetActive (true);
		failedUpdateModal.SetActive(false);
		BGMPlayer.instance.UpdateMuting ();
	}
	
	void SendingScore()
	{
		if (!NetManager.instance.IsWaitingForRequest()) {
			RequestSync ();
		}
	}
	
	// Activate leader board after fetching data
	void SyncLeaderBoard()
	{
		if (!NetManager.instance.IsWaitingForRequest ()) {
			syncRequested = false;
			waitModal.SetActive (false);
			// Board and modal visibility follow whether NetManager reports fresh data; otherwise
			// the failure modal shows and the rows get the cached copy.
			leaderBoard.SetActive (NetManager.instance.HasUpdatedLeaderBoard ());
			showModal.SetActive(NetManager.instance.HasUpdatedLeaderBoard ());
			failedUpdateModal.SetActive(!NetManager.instance.HasUpdatedLeaderBoard ());
			if (NetManager.instance.HasUpdatedLeaderBoard ()) {
				UpdateLeaderBoard ();
			} else {
				LoadLocalLeaderBoard();
			}
			BGMPlayer.instance.UpdateMuting ();
		}
	}
	
	void LoadLocalLeaderBoard() {		
		NetManager.RankData playerData = new NetManager.RankData ();
		bool containsPlayer = false;
		int length = ObscuredPrefs.GetInt ("topTen.Length");
		// With nothing saved, the rows keep what they showed and a message is raised instead.
		if (length == 0) {
			Mirage.MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Cannot view Leaderboard\nat this time.", true);
			return;
		}
		// Rows past the cached count are hidden: with 7 saved entries and 10 rows, rows 0–6 are
		// filled and rows 7–9 deactivated.
		for (int i = 0; i < rows.Length; i++) {
			if (0 <= i && i < length) {
				rows [i].ClearField ();
				rows [i].UpdateField (ObscuredPrefs.GetString ("topTen[" + i + "].rank"),
				                      ObscuredPrefs.GetString ("topTen[" + i + "].name"),
				                      ObscuredPrefs.GetString ("topTen[" + i + "].highscore"),
				                      ObscuredPrefs.GetString ("topTen[" + i + "].user").Equals(true.ToString()));
				if (ObscuredPrefs.GetString ("topTen[" + i + "].user").Equals(true.ToString())) {
					containsPlayer = true;
				}
			}
			rows [i].gameObject.SetActive (0 <= i && i < length);
		}
		// This key holds whether player data was present at the last sync. The separate player row
		// appears only when the player is not already among the listed rows.
		if (ObscuredPrefs.GetString ("userInTopTen").Equals(true.ToString())) {
			playerRow.UpdateField (ObscuredPrefs.GetString ("user.rank"), 
			                      ObscuredPrefs.GetString ("user.name"), 
			                      ObscuredPrefs.GetString ("user.highscore"),
			                      ObscuredPrefs.GetString ("user.user").Equals(true.ToString()));
			playerRow.gameObject.SetActive (!containsPlayer);
		} else {
			playerRow.gameObject.SetActive (false);
		}
	}

	// Populates rows with leader data
	void UpdateLeaderBoard ()
	{
		NetManager.RankData[] topTen = NetManager.instance.GetTopTenData ();
		NetManager.RankData playerData = NetManager.instance.GetPlayerData ();
		bool containsPlayer = false;
		// The count is saved so a later LoadLocalLeaderBoard knows how many "topTen[i]" entries to
		// read.
		ObscuredPrefs.SetInt ("topTen.Length", topTen.Length); 
		for (int i = 0; i < rows.Length; i++) {
			if (0 <= i && i < topTen.Length) {
				rows [i].ClearField ();
				rows [i].UpdateField (topTen [i].rank, topTen [i].name, topTen [i].highscore, topTen [i].user);
				print ("topTen[" + i + "].id: " + topTen[i].id);
				ObscuredPrefs.SetString("topTen[" + i + "].rank", topTen [i].rank);
				ObscuredPrefs.SetString("topTen[" + i + "].name", topTen [i].name);
				ObscuredPrefs.SetString("topTen[" + i + "].highscore", topTen [i].highscore);
				ObscuredPrefs.SetString("topTen[" + i + "].user", topTen [i].user.ToString ());
				if (topTen[i].user) {
					containsPlayer = true;
				}
			}
			rows [i].gameObject.SetActive (0 <= i && i < topTen.Length);
		}
		ObscuredPrefs.SetString ("userInTopTen", (playerData != null).ToString());
		if (playerData != null) { 
			playerRow.UpdateField (playerData.rank, playerData.name, playerData.highscore, playerData.user);
			ObscuredPrefs.SetString ("user.rank", playerData.rank);
			ObscuredPrefs.SetString ("user.name", playerData.name);
			ObscuredPrefs.SetString ("user.highscore", playerData.highscore);
			ObscuredPrefs.SetString ("user.user", playerData.user.ToString ());
			playerRow.gameObject.SetActive (!containsPlayer);
		} else {
			playerRow.gameObject.SetActive (false);
		}
	}
}
