/*
 * Queues the game's server calls and sends them one at a time: registration, score validation,
 * coin and car-part syncing, and the leaderboard. Public methods build a NetRequest and Enqueue
 * it. OnSendDataClicked turns the head of the queue into a signed, Basic-authenticated form post.
 * WaitForRequest parses the reply, stores a per-call success flag in ObscuredPrefs and often
 * enqueues the next step of a sync chain before removing the finished request. Those persisted
 * flags, together with syncingData and mergeData, tie the chains together and decide which
 * follow-up runs. Cheat detection feeds a persisted flag that blocks score uploads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mirage;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;
using Hashtable = System.Collections.Hashtable;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;
using Convert = System.Convert;



public class NetManager : MonoBehaviour
{
	#region NetRequest class

	/// <summary>
	/// One queued server call. The six string slots are filled by the public request builders and
	/// read back by OnSendDataClicked, so each call's slot layout must match in both places.
	/// </summary>
	[System.Serializable]
	public class NetRequest
	{
		/// <summary>
		/// Chooses both the endpoint in OnSendDataClicked and the reply branch in WaitForRequest.
		/// For PostTransaction the slots hold id, part name, part id and price, and PostCoins puts
		/// the coin count in value2.
		/// </summary>
		public NetCall currentNetCall;
		// NetCall.Register = First Name, Last Name, Email, Address, Conact Number
		// NetCall.Highscore = Score
		// NetCall.CarColor = Converted Color
		
		public ObscuredString value1 = string.Empty;
		public ObscuredString value2 = string.Empty;
		public ObscuredString value3 = string.Empty;
		public ObscuredString value4 = string.Empty;
		public ObscuredString value5 = string.Empty;
		public ObscuredString value6 = string.Empty;

		/// <summary>
		/// Used by the debug logs in Enqueue, Dequeue and the score builders.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[NetRequest: {0}]: [ {1} ], [ {2} ], [ {3} ], [ {4} ], [ {5} ], [ {6} ]", currentNetCall.ToString(), value1, value2, value3, value4, value5, value6);
		}
	}

	#endregion


	#region Rank Data

	/// <summary>
	/// One leaderboard row parsed from the server reply, with the string fields stripped of
	/// surrounding double quotes.
	/// </summary>
	public class RankData
	{
		public string id;
		public string name;
		public string rank;
		public string highscore;
		/// <summary>
		/// Set from the row's "user" field; WaitForRequest uses it to pick out the requesting
		/// player's own row from the top list.
		/// </summary>
		public bool user;
		
		public RankData()
		{
		}
	}

	#endregion


	/// <summary>
	/// Only members that have an entry in NetCallPrefs can be passed to SetNetCallSuccess;
	/// CarColor, FBLogin and CheaterDetected have none.
	/// </summary>
	public enum NetCall {
		Register,	// required
		Highscore,	// required
		CarColor,	// optional

		PostCoins,
		Leaderboard,
		PostTransaction,	
		PostEquipment,
		GetCoins,
		GetTransaction,
		GetEquipment,
		FBLogin,
		CheaterDetected,
		ValidateScore
	}

	/// <summary>
	/// The API property picks between these two path prefixes, depending on whether the build is a
	/// debug build.
	/// </summary>
	public const string LIVE_API = "/dashboard";
	public const string DEV_API = "/dashboard/dev";

	/// <summary>
	/// Set by the first Awake or by the lazy instance getter; any later copy destroys itself.
	/// </summary>
	private static NetManager _instance;
	
	/// <summary>
	/// Maps each call to the ObscuredPrefs key holding its last outcome as a bool string, so
	/// outcomes persist between sessions.
	/// </summary>
	public Dictionary<NetCall, string> NetCallPrefs = new Dictionary<NetCall, string>()
	{
		{NetCall.Leaderboard, "LeaderboardSuccess"},
	    {NetCall.Register, "RegistrationSuccess"},
	    {NetCall.Highscore, "SendScoreSuccess"},
		{NetCall.PostCoins, "PostTotalCoinsSuccess"},
		{NetCall.PostTransaction, "PostTransactionSuccess"},
		{NetCall.PostEquipment, "PostEquipmentSuccess"},
		{NetCall.GetCoins, "GetTotalCoinsSuccess"},
		{NetCall.GetTransaction, "GetTransactionSuccess"},
		{NetCall.GetEquipment, "GetEquipmentSuccess"},
		 {NetCall.ValidateScore, "ValidateScoreSuccess"},
    };

	/// <summary>
	/// Turns the part_type names in server replies into local part types; any name missing here
	/// becomes NONE in the transaction handler.
	/// </summary>
	public Dictionary<string, EnumSelectedCarPart> PartNameToCarPart = new Dictionary<string, EnumSelectedCarPart>()
	{
			{"f_bumper", EnumSelectedCarPart.BUMPER},
			{"b_bumper", EnumSelectedCarPart.BACKBUMPER},
			{"spoilers", EnumSelectedCarPart.SPOILERS},
			{"rims", EnumSelectedCarPart.RIMS},
			{"f_decals", EnumSelectedCarPart.FRONTDECAL},
			{"s_decals", EnumSelectedCarPart.SIDEDECAL},
			{"sideskirts", EnumSelectedCarPart.SIDESKIRTS},
	};
	
	/// <summary>
	/// Not a mirror of PartNameToCarPart: FRONTBUMPER and DECALS also map to names, so "f_bumper"
	/// and "s_decals" each serve two local part types.
	/// </summary>
	public Dictionary<EnumSelectedCarPart, string> CarPartToPartName = new Dictionary<EnumSelectedCarPart, string>()
	{
		{EnumSelectedCarPart.BUMPER, "f_bumper"},
		{EnumSelectedCarPart.FRONTBUMPER, "f_bumper"},
		{EnumSelectedCarPart.BACKBUMPER, "b_bumper"},
		{EnumSelectedCarPart.SPOILERS, "spoilers"},
		{EnumSelectedCarPart.RIMS, "rims"},
		{EnumSelectedCarPart.DECALS, "s_decals"},
		{EnumSelectedCarPart.FRONTDECAL, "f_decals"},
		{EnumSelectedCarPart.SIDEDECAL, "s_decals"},
		{EnumSelectedCarPart.SIDESKIRTS, "sideskirts"},
	};

	/// <summary>
	/// Request URL is this base plus the API prefix plus the endpoint path chosen in
	/// OnSendDataClicked.
	/// </summary>
	public string url = "https://203.0.113.10";
	/// <summary>
	/// Appended as the last piece of every hash input in OnSendDataClicked.
	/// </summary>
	public string hashCode = "YOUR_HASH_SECRET";
	/// <summary>
	/// apiUser and apiPassword form the Basic Authorization header on every request.
	/// </summary>
	public string apiUser = "YOUR_API_USER";
	public string apiPassword = "YOUR_API_PASSWORD";
	/// <summary>
	/// FIFO of NetRequest. The head stays queued while it is in flight, so Peek inside
	/// WaitForRequest still returns the request being answered.
	/// </summary>
	Queue requests = new Queue();
	
	/// <summary>
	/// Message shown in the panel when a request finishes; it is rebuilt for every reply.
	/// </summary>
	string result = string.Empty;
	string fbResult = string.Empty;
	
	/// <summary>
	/// finishedUpdating marks a parsed leaderboard, waiting marks a request in flight, and
	/// syncingData marks a running sync chain.
	/// </summary>
	ObscuredBool finishedUpdating = false;
	ObscuredBool waiting = false;
	ObscuredBool syncingData = false;

	/// <summary>
	/// True while a merge chain runs. Merged coins are added instead of overwriting, and the chain
	/// goes from PostEquipment straight to GetEquipment.
	/// </summary>
	bool mergeData = false;

	/// <summary>
	/// Lazily finds an existing NetManager or creates one on a new GameObject, then keeps it across
	/// scene loads.
	/// </summary>
	public static NetManager instance
	{
		get { 
			if(_instance == null){
				_instance = (NetManager) FindObjectOfType(typeof(NetManager));

				if(_instance == null){
					_instance = new GameObject("_NetManager").AddComponent<NetManager>();
				}
				
				DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;  
		}
	}

	/// <summary>
	/// Keeps the first instance and destroys the GameObject of any duplicate, so only one queue
	/// ever sends requests.
	/// </summary>
	void Awake()
	{
		if(_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);
		}else{
			if(this != _instance){
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Debug builds call the dev API paths and release builds call the live ones.
	/// </summary>
	public string API {
		get {
			if(Debug.isDebugBuild){
				return DEV_API;
			}else{
				return LIVE_API;
			}
		}
	}

	/// <summary>
	/// Subscribes OnCheaterFound to the detector and to the static OnFoundDirty events of the four
	/// RedundantType variants.
	/// </summary>
	void Start() 
	{
		// Only debug builds clear the stored cheat flag at startup. In release builds the flag
		// persists, so score uploads stay blocked after a detection.
		if( UnityEngine.Debug.isDebugBuild ) {
			ObscuredPrefs.SetBool("CheatingDetected", false);
		}
		ObscuredCheatingDetector.StartDetection(OnCheaterFound);

		RedundantType<ObscuredFloat>.OnFoundDirty += OnCheaterFound;
		RedundantType<ObscuredBool>.OnFoundDirty += OnCheaterFound;
		RedundantType<ObscuredString>.OnFoundDirty += OnCheaterFound;
		RedundantType<ObscuredInt>.OnFoundDirty += OnCheaterFound;
	}

	/// <summary>
	/// The OnFoundDirty events are static, so the handlers are removed here to keep them from
	/// calling into a destroyed instance.
	/// </summary>
	void OnDestroy()
	{
		// do not forget to stop detection at the end
		ObscuredCheatingDetector.StopDetection();

		// and in some situations you might want to manually Dispose all original cheating detector instances
		ObscuredCheatingDetector.Dispose();

		RedundantType<ObscuredFloat>.OnFoundDirty -= OnCheaterFound;
		RedundantType<ObscuredBool>.OnFoundDirty -= OnCheaterFound;
		RedundantType<ObscuredString>.OnFoundDirty -= OnCheaterFound;
		RedundantType<ObscuredInt>.OnFoundDirty -= OnCheaterFound;
	}

	/// <summary>
	/// Shows the error panel and persists the flag that PlayerCheated reads.
	/// </summary>
	public void OnCheaterFound() {
		Debug.Log("Cheat Engine Detected.");
		MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CHOICE, 
			"Error: Cheat Engine Detected.", true);
		ObscuredPrefs.SetBool("CheatingDetected", true);
	}

	/// <summary>
	/// Reads the flag persisted by OnCheaterFound; ValidateScore and SendScore refuse to enqueue
	/// while it is true.
	/// </summary>
	bool PlayerCheated(){
		return ObscuredPrefs.GetBool("CheatingDetected");
	}

	void OnInitComplete(){
	}

	/// <summary>
	/// The coroutine starts only when this request is the only one queued. Otherwise a request is
	/// already in flight, and Dequeue will start the next one when it finishes.
	/// </summary>
	void Enqueue(NetRequest request){
		requests.Enqueue(request);
		if(Debug.isDebugBuild) {
			Debug.Log("NetManager::Enqueue::" + request.ToString() + " Count: " + requests.Count);
		}
		// Follow-ups enqueued from inside WaitForRequest find the finished head still queued, so
		// the count is at least two and no second coroutine starts.
		if(requests.Count == 1) {
			StartCoroutine(OnSendDataClicked());
		}
	}

	/// <summary>
	/// Called once, at the end of WaitForRequest. It removes the finished head and, if more
	/// requests wait, starts sending the new head.
	/// </summary>
	NetRequest Dequeue(){
		NetRequest request = requests.Dequeue() as NetRequest;
		if(Debug.isDebugBuild) {
			Debug.Log("NetManager::Dequeue::" + request.ToString() + " Count: " + requests.Count);
		}
		if(requests.Count > 0) {
			StartCoroutine(OnSendDataClicked());
		}
		return request;
	}

	/// <summary>
	/// Queue.Peek throws InvalidOperationException on an empty queue, so this is only valid while a
	/// request is queued.
	/// </summary>
	NetRequest Peek(){
		return (requests.Peek() as NetRequest);
	}

	NetCall GetCurrentNetCall(){
		return Peek().currentNetCall;
	}

	/// <summary>
	/// These five persisted values keep the last score payload so SendScore can resend it later;
	/// ValidateScore writes them and SendScore reads them.
	/// </summary>
	ObscuredString StoredScore {
		get{
			return ObscuredPrefs.GetString("HighScoreJSON");
		}
		set {
			ObscuredPrefs.SetString("HighScoreJSON", value);
		}
	}

	ObscuredString StoredScoreHash {
		get{
			return ObscuredPrefs.GetString("HighScoreJSONHash");
		}
		set {
			ObscuredPrefs.SetString("HighScoreJSONHash", value);
		}
	}

	ObscuredString StoredGameStart {
		get {
			return ObscuredPrefs.GetString("GameStart");
		}
		set {
			ObscuredPrefs.SetString("GameStart", value);
		}
	}

	ObscuredString StoredGameEnd {
		get {
			return ObscuredPrefs.GetString("GameEnd");
		}
		set {
			ObscuredPrefs.SetString("GameEnd", value);
		}
	}

	ObscuredString StoredSummary {
		get {
			return ObscuredPrefs.GetString("StoredGameSummary");
		}
		set {
			ObscuredPrefs.SetString("StoredGameSummary", value);
		}
	}

	/// <summary>
	/// Packs the three run values as encrypted dictionaries, records the run's start and end times
	/// and summary, stores the payload when it qualifies, and enqueues it if allowed.
	/// </summary>
	public void ValidateScore(RedundantType<ObscuredFloat> p_distance, RedundantType<ObscuredInt> p_coins, RedundantType<ObscuredFloat> p_multiplier,
		DateTime gameStart, DateTime gameEnd, GameplaySummary p_summary) {

		if(MenuManager.instance.GetScene() == EnumCurrentScene.INGAME) {
			MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.DIALOG,"Updating Score...", true);
		}
		List<Dictionary<string,object>> values = new List<Dictionary<string, object>>();

		values.Add(p_distance.ToEncryptedDictionary("0a1b2c01", "1a2b3c02"));
		values.Add(p_coins.ToEncryptedDictionary("0a1b2c02", "2a3b4c03"));
		values.Add(p_multiplier.ToEncryptedDictionary("0a1b2c03", "3a4b5c04"));

		Dictionary<string, object> summary = p_summary.GetSummary();

		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.ValidateScore;
		request.value1 = FB_Manager.instance.playerFB_ID;
		request.value2 = MiniJSON.Json.Serialize(values);
		// Plain string concatenation of the three values, for example "120" + "30" + "2" gives
		// "120302". It is never sent as a field and only feeds the request hash.
		request.value3 = p_distance.WebValue.ToString() + p_coins.WebValue + p_multiplier.WebValue;
		request.value4 = gameStart.ToString("yyyy-MM-dd HH:mm:ss");
		request.value5 = gameEnd.ToString("yyyy-MM-dd HH:mm:ss");
		request.value6 = MiniJSON.Json.Serialize(summary);

		// Score is (int)((distance + coins) * multiplier); for distance 100, coins 20 and
		// multiplier 1.5 this is 180, so the payload is stored if hScore is at most 180. A pending
		// lower score therefore never replaces an unsent higher one.
		if( NetCallSuccess(NetCall.ValidateScore) || !ObscuredPrefs.HasKey("hScore") // the whole point of storing the score is for players without data connection (e.g. testdrive)
			 || !ObscuredPrefs.HasKey("HighScoreJSON") || StoredScore.ToString().Length <= 0
			 || ObscuredPrefs.GetInt("hScore") <= (int)((((float)p_distance.WebValue) + (int)p_coins.WebValue) * (float)p_multiplier.WebValue) ) {
				StoredScore = request.value2;
				StoredScoreHash = request.value3;
				StoredGameStart = request.value4;
				StoredGameEnd = request.value5;
				StoredSummary = request.value6;
		}

		if(Debug.isDebugBuild) {
			Debug.Log("NetManager::Enqueue::" + request.ToString());
		}
		// A refused upload is recorded as a failed ValidateScore, so the next ValidateScore stores
		// its payload only if the score is at least hScore, and the transaction handler will try
		// SendScore.
		if(PlayerIsRegistered() && !PlayerCheated()){
			Enqueue(request);
		}
		else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}

	/// <summary>
	/// Rebuilds a ValidateScore request from the stored payload without recomputing anything, so
	/// the original hash and timestamps are resent unchanged.
	/// </summary>
	public void SendScore(){
        NetRequest request = new NetRequest();
        request.currentNetCall = NetCall.ValidateScore;
		request.value1 = FB_Manager.instance.playerFB_ID;
        request.value2 = StoredScore;
		request.value3 = StoredScoreHash;
		request.value4 = StoredGameStart;
        request.value5 = StoredGameEnd;
		request.value6 = StoredSummary;

		ObscuredPrefs.SetString("HighScoreJSON", request.value2);

        if (Debug.isDebugBuild)
        {
            Debug.Log("NetManager::Enqueue::" + request.ToString());
        }

		// With nothing stored, no request is queued and only waiting is cleared.
		if(StoredScore.ToString().Length <= 0) {
			waiting = false;
		} else {
			if(PlayerIsRegistered() && !PlayerCheated()){
				Enqueue(request);
			}
			else {
				SetNetCallSuccess(request.currentNetCall, false);
				waiting = false;
			}
		}
	}
	
	/// <summary>
	/// Starts the push chain PostCoins, PostEquipment, SyncData and so on, with syncingData set so
	/// each handler enqueues the next step.
	/// </summary>
	public void PostData(){
		if(PlayerIsRegistered()) {
			syncingData = true;
			MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Syncing Data", false);
			PostTotalCoins();
		}
		else {
			syncingData = false;
		}
	}

	/// <summary>
	/// Starts the pull chain GetCoins, GetEquipment, GetTransaction. The server coin total
	/// overwrites the local one.
	/// </summary>
	public void SyncData() {
		if(PlayerIsRegistered()) {
			syncingData = true;
			MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Syncing Data", false);
			GetTotalCoins();
		} else {
			syncingData = false;
		}
	}

	/// <summary>
	/// Starts the merge chain. GetCoins adds the server total to local coins, then PostData pushes
	/// the combined state.
	/// </summary>
	public void MergeData() {
		if(PlayerIsRegistered()) {
			mergeData = true;
			MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Merging Data \nwith Existing Account", false);
			GetTotalCoins();
		} else {
			mergeData = false;
		}
	}

	/// <summary>
	/// Every request builder gates on PlayerIsRegistered; a refusal records the call as failed and
	/// clears waiting.
	/// </summary>
	public void GetTotalCoins(){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.GetCoins;
		request.value1 = FB_Manager.instance.playerFB_ID;
		print("GET TOTAL COINS");
		if(PlayerIsRegistered()){
			Enqueue(request);
		} else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}

	public void PostTotalCoins(){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.PostCoins;
		request.value1 = FB_Manager.instance.playerFB_ID;
		request.value2 = GameSettingsManager.instance.GetCoinCount().ToString();
		if(PlayerIsRegistered()){
			Enqueue(request);
		} else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}

	public void GetTransactions(){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.GetTransaction;
		request.value1 = FB_Manager.instance.playerFB_ID;
		if(PlayerIsRegistered()){
			Enqueue(request);
		} else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}

	/// <summary>
	/// Records one purchase. The part name comes from CarPartToPartName and the price from
	/// CarPartManager.
	/// </summary>
	public void PostTransactionOnItem(EnumSelectedCarPart partType, int partID){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.PostTransaction;
		request.value1 = FB_Manager.instance.playerFB_ID;
		// For a part type without a name, value2 keeps its empty default and is sent as is.
		if(CarPartToPartName.ContainsKey(partType)){
			request.value2 = CarPartToPartName[partType];
		}
		request.value3 = partID.ToString();
		// If CarPartManager has no such part, the price is sent as "0".
		CarPart partItem = CarPartManager.instance.GetCarPart(partType, partID);
		if(partItem != null){
			request.value4 = partItem.price.ToString();
		} else {
			request.value4 = "0";
		}


		if(PlayerIsRegistered()){
			Enqueue(request);
		} else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}
	
	/// <summary>
	/// Each bought part not yet marked registered is queued as its own PostTransaction, so they go
	/// out one after another.
	/// </summary>
	public void PostTransactionsOnBoughtParts(){
		CarPart[] newParts = CarPartManager.instance.GetBoughtParts();
		for(int i = 0; i < newParts.Length; i++){
			if(!CarPartManager.IsRegisteredPart(newParts[i].type, newParts[i].id)){
				PostTransactionOnItem(newParts[i].type, newParts[i].id);
				print("POST - part:" + newParts[i].type + " id:" + newParts[i].id);
			}
		}
	}

	
	
	public void GetEquipment(){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.GetEquipment;
		request.value1 = FB_Manager.instance.playerFB_ID;
		if(PlayerIsRegistered()){
			Enqueue(request);
		} else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}

	public void PostEquipment(){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.PostEquipment;
		request.value1 = FB_Manager.instance.playerFB_ID;
		if(PlayerIsRegistered()){
			Enqueue(request);
		} else {
			SetNetCallSuccess(request.currentNetCall, false);
			waiting = false;
		}
	}
	
	/// <summary>
	/// Unlike the other builders, this enqueues without a registration check, because its success
	/// is what sets the registration flag.
	/// </summary>
	public void Register(string id, string firstName, string lastName, string email, string address, string contact){
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.Register;
		request.value1 = id;
		request.value2 = firstName;
		request.value3 = lastName;
		request.value4 = email;
		request.value5 = address;
		request.value6 = contact;

		print("contact:" + contact);
		
		Enqueue(request);
	}
	
	/// <summary>
	/// Registration state is the persisted success flag of the last Register call.
	/// </summary>
	public bool PlayerIsRegistered(){
		return NetCallSuccess(NetCall.Register);
    }

    /// <summary>
    /// Before asking for the leaderboard, folds the plain PlayerPrefs "user.highscore" into the
    /// obscured hScore by taking the larger value.
    /// </summary>
    public void ConnectToLeaderBoard()
	{
		NetRequest request = new NetRequest();
		request.currentNetCall = NetCall.Leaderboard;
	    request.value1 = FB_Manager.instance.playerFB_ID;
		
		ObscuredPrefs.SetInt ("hScore", Mathf.Max(ObscuredPrefs.GetInt("hScore", 0), PlayerPrefs.GetInt("user.highscore", 0)));

		// When unregistered, finishedUpdating is set anyway so that callers polling
		// HasUpdatedLeaderBoard stop waiting.
		if (PlayerIsRegistered ())
						Enqueue (request);
				else { waiting = false ; finishedUpdating = true ; SetNetCallSuccess(request.currentNetCall, false); }


    }

	public bool IsWaitingForRequest()
	{
		return waiting;
	}

	/// <summary>
	/// WaitForRequest resets this flag at the start of every request, whatever its type, so it
	/// turns false again while later requests are in flight.
	/// </summary>
	public bool HasUpdatedLeaderBoard()
	{
		return finishedUpdating;
	}

	RankData[] topData;

	public RankData[] GetTopTenData()
	{
		return topData;
	}

	RankData[] currRank;

	/// <summary>
	/// Returns null until a leaderboard reply has been parsed and contained a rank entry.
	/// </summary>
	public RankData GetPlayerData()
	{
		if (HasUpdatedLeaderBoard() && currRank != null && currRank.Length > 0)
			return currRank[0];
		return null;
	}

	/// <summary>
	/// Builds the form for the queued head without removing it, then hands the send to
	/// WaitForRequest, which dequeues when done.
	/// </summary>
	IEnumerator OnSendDataClicked() {
		string apiName = string.Empty;
		WWWForm form = new WWWForm();
		string hashStr = string.Empty;

		// The request stays queued until WaitForRequest calls Dequeue.
		NetRequest currentRequest = Peek();

		switch (currentRequest.currentNetCall) {
			case NetCall.Register:
				apiName = API + "/api/registration/user/format/json";
				form.AddField("fb_id", currentRequest.value1);
				form.AddField("firstname", currentRequest.value2);
				form.AddField("lastname", currentRequest.value3);
				form.AddField("email", currentRequest.value4);
				form.AddField("address", currentRequest.value5);
				form.AddField("contactnumber", currentRequest.value6);
				// Each signed call hashes its sent values in form-field order followed by
				// hashCode, so reordering either side changes the hash.
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + ((string) currentRequest.value2) + ((string) currentRequest.value3) +
					((string) currentRequest.value4) + ((string) currentRequest.value5) + ((string) currentRequest.value6) + hashCode);
			break;
			case NetCall.Highscore:
				apiName = API + "/api/stats/highscore/format/json";
				form.AddField("fb_id", currentRequest.value1);
				form.AddField("distance", currentRequest.value2);
				form.AddField("coins", currentRequest.value3);
				form.AddField("multiplier", currentRequest.value4);
				form.AddField("highscore", currentRequest.value5);
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + ((string) currentRequest.value2) + ((string) currentRequest.value3) +
					((string) currentRequest.value4) + ((string) currentRequest.value5) + hashCode);
			break;
			case NetCall.CarColor:
				apiName = API + "/api/stats/carcolor/format/json";
				form.AddField("fb_id", currentRequest.value1);
				form.AddField("car_color", currentRequest.value2);
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + ((string) currentRequest.value2) + hashCode);
			break;
			
			// Read-only calls (GetCoins, Leaderboard, GetTransaction, GetEquipment) compute no
			// hash, so their hash field is sent empty.
			case NetCall.GetCoins:
				apiName = API + "/api/stats/getcoins/format/json";
				form.AddField("fb_id", currentRequest.value1);

				if(mergeData) {
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Adding Coins from\nExisting Account...", false);
				} else if(syncingData) {
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Syncing Total Coins Collected...", false);
				}
			break;
			
			case NetCall.PostCoins:
				apiName = API + "/api/stats/coins/format/json";
				form.AddField("fb_id", currentRequest.value1);
				form.AddField("total_coins", currentRequest.value2);
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + ((string) currentRequest.value2) + hashCode);

				if(syncingData) {
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Posting Total Coins Collected...", false);
				}
			break;
			case NetCall.Leaderboard:
				apiName = API + "/api/stats/leaderboard/format/json";
			    form.AddField("fb_id", currentRequest.value1);
				
				Debug.Log("Sending " +currentRequest.value1 + " To LeaderBoard...");
			break;

			case NetCall.GetTransaction:
				apiName = API + "/api/stats/gettransaction/format/json";
				form.AddField("fb_id", currentRequest.value1);

				if(syncingData) {	
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Syncing Car Parts Bought...", false);
				}
			break;
			
			case NetCall.PostTransaction:
				apiName = API + "/api/stats/transaction/format/json";
				form.AddField("fb_id", currentRequest.value1);
				form.AddField("part_type", currentRequest.value2);
				form.AddField("part_id", currentRequest.value3);
				form.AddField("part_price", currentRequest.value4);
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + ((string) currentRequest.value2) + ((string) currentRequest.value3) + ((string) currentRequest.value4) + hashCode);

				if(syncingData) {
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Posting Car Parts Bought...", false);
				}
			break;
			
			
			case NetCall.GetEquipment:
				apiName = API + "/api/stats/getequipped/format/json";
				form.AddField("fb_id", currentRequest.value1);
				
				if(syncingData) {	
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Syncing Car Parts Equipped...", false);
				}
			break;
			
			// Sends the currently equipped ids and colors straight from ObscuredPrefs at send
			// time, not values captured when the request was queued.
			case NetCall.PostEquipment:
				apiName = API + "/api/stats/equipped/format/json";
				int frontBumper = ObscuredPrefs.GetInt("bumper");
				int backBumper = ObscuredPrefs.GetInt("rear");
				int frontDecal = ObscuredPrefs.GetInt("FrontDecal");
				int sideDecal = ObscuredPrefs.GetInt("sidedecal");
				int sideSkirt = ObscuredPrefs.GetInt("sideskirt");
				int rims = ObscuredPrefs.GetInt("rims");
				int spoiler = ObscuredPrefs.GetInt("spoiler");
				int carColor = ObscuredPrefs.GetInt("BodyColor");
				int decalColor = ObscuredPrefs.GetInt("DecalColor");
				
				form.AddField("fb_id", currentRequest.value1);
				form.AddField("f_bumper", frontBumper);
				form.AddField("b_bumper", backBumper);
				form.AddField("spoilers", spoiler);
				form.AddField("rims", rims);
				form.AddField("f_decals", frontDecal);
				form.AddField("s_decals", sideDecal);
				form.AddField("decal_color", decalColor);
				form.AddField("sideskirts", sideSkirt);
				form.AddField("carcolor", carColor);
				// Because the first operand is a string, the ints are concatenated as text, not
				// added: id "42" with values 1,2,0,3,1,1,5,2,7 gives "42120311527" before
				// hashCode.
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + frontBumper + backBumper + spoiler + rims +
					frontDecal + sideDecal + decalColor +sideSkirt + 
					carColor + hashCode);
				
				if(syncingData) {
					MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Posting Car Parts Equipped...", false);
				}
				break;

			case NetCall.ValidateScore:
				apiName = API + "/api/stats/highscoreV2/format/json";
				form.AddField("fb_id", currentRequest.value1);	// value1 = fb_id
				form.AddField("data", currentRequest.value2);	// value2 = data json
				hashStr = Utils.Md5Sum(((string) currentRequest.value1) + ((string) currentRequest.value3) + hashCode); // value3 = degrad hash
				form.AddField("start_datetime", currentRequest.value4);	// value4 = start datetime (yyyy-MM-dd HH:mm:ss)
				form.AddField("end_datetime", currentRequest.value5);	// value5 = end datetime (yyyy-MM-dd HH:mm:ss)
				form.AddField("gameSummary", currentRequest.value6);	// value6 = game summary
				Debug.Log("Validating Score... " + currentRequest.ToString());
				break;
		}

		Debug.Log("HashString: " + hashStr);

		// Every request carries a hash field, even the unsigned calls.
		form.AddField("hash", hashStr);

		Hashtable headers = form.headers;
		byte[] rawData = form.data;

		// Standard HTTP Basic authentication: "user:password" ASCII-encoded and then
		// Base64-encoded.
		headers["Authorization"] = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(apiUser + ":" + apiPassword));

		WWW www = new WWW(url + apiName, rawData, headers);
		// Waits for the response handling, which also dequeues, before this coroutine ends.
		yield return StartCoroutine(WaitForRequest(www));
	}

	/// <summary>
	/// p_call must have an entry in NetCallPrefs; otherwise the dictionary indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public void SetNetCallSuccess(NetCall p_call, bool value) {
		ObscuredPrefs.SetString(NetCallPrefs[p_call], value.ToString());
	}
	
	/// <summary>
	/// Only a stored value equal to true.ToString() ("True") counts as success; unmapped calls
	/// always read as false.
	/// </summary>
	public bool NetCallSuccess(NetCall p_call) {
		if(NetCallPrefs.ContainsKey(p_call)) {
			return ObscuredPrefs.GetString(NetCallPrefs[p_call]).Equals(true.ToString());
		}
		return false;
	}

	/// <summary>
	/// Handles the reply for the queued head. On success it marks the call successful, runs that
	/// call's handler (often enqueuing the next chain step), shows any message and then dequeues.
	/// </summary>
	IEnumerator WaitForRequest (WWW www) {
		waiting = true;
		// Cleared for every request, so a leaderboard counts as updated only until the next
		// request starts.
		finishedUpdating = false;
		
		yield return www;
	    
		print("Error:  " + www.error + " From " + www.url + " ...");

		NetRequest currentRequest = Peek();
		
	    if(www.error == null) {
		    string EN = www.data;
		    result = string.Empty;

			Debug.Log("EN: " + EN);

		    // The call is marked successful before parsing; handlers below set it back to false
		    // when the expected data is missing.
		    SetNetCallSuccess(currentRequest.currentNetCall, true);
			JSONNode N = JSON.Parse(www.data);
			
			switch (currentRequest.currentNetCall) {
				case NetCall.Leaderboard:
			         print("N: " + EN);
				    
				   // Arrays are sized from the reply's counts; currRank gets its first element
				   // filled only when the rank list is non-empty.
				   topData = new RankData[N["data"]["top"].Count];
				   currRank = new RankData[N["data"]["rank"].Count];

			         print("N[\"data\"][\"top\"].Count: " +  N["data"]["top"].Count);
			         print("N[\"data\"][\"rank\"].Count: " +  N["data"]["rank"].Count);

					// Starts with a null highscore, so with no rank entry and no user row the else
					// branch below falls back to "0".
					RankData playerData = new RankData();
							 
				   if(N["data"]["rank"].Count != 0)
				   {
				       currRank[0] = new RankData();
				       
				       currRank[0].id = N["data"]["rank"][0]["fb_id"].ToString().Trim(new char[]{'\"'});
				       currRank[0].rank = N["data"]["rank"][0]["rank"].ToString().Trim(new char[]{'\"'});
				       currRank[0].name = N["data"]["rank"][0]["name"].ToString().Trim(new char[]{'\"'});
				       currRank[0].highscore = N["data"]["rank"][0]["highscore"].ToString().Trim(new char[]{'\"'});
				       currRank[0].user = N["data"]["rank"][0]["user"].AsBool;

				       playerData = currRank[0];
				   }
				    
					for(int i = 0; i < N["data"]["top"].Count; i++){
					   topData[i] = new RankData();
				       
				       topData[i].id = N["data"]["top"][i]["fb_id"].ToString().Trim(new char[]{'\"'});
				       topData[i].rank = N["data"]["top"][i]["rank"].ToString().Trim(new char[]{'\"'});
				       topData[i].name = N["data"]["top"][i]["name"].ToString().Trim(new char[]{'\"'});
				       topData[i].highscore = N["data"]["top"][i]["highscore"].ToString().Trim(new char[]{'\"'});
				       topData[i].user = N["data"]["top"][i]["user"].AsBool;

				       // A top-list row flagged as the user replaces the rank entry as the
				       // player's data.
				       if(topData[i].user){
				          playerData = topData[i];
			       }
					}

					// After a successful score call the server value wins even when lower;
					// otherwise the max is kept. With local 500, server 450 and no successful
					// upload, hScore stays 500. int.Parse throws on a non-integer highscore.
					if( playerData.highscore != null && (NetCallSuccess(NetCall.ValidateScore) || NetCallSuccess(NetCall.Highscore)) ) {
						ObscuredPrefs.SetInt("hScore", int.Parse(playerData.highscore));
					} else {
						ObscuredPrefs.SetInt ("hScore", Mathf.Max(
							ObscuredPrefs.GetInt("hScore", 0),
							PlayerPrefs.GetInt("user.highscore", 0), 
							int.Parse(playerData.highscore ?? "0")));
					}

					finishedUpdating = true;
				break;
				
			case NetCall.Register:
					result = "Registration Complete.";

					FB_Manager.instance.playerFB_ID = FB_Manager.instance.playerFB_ID;

					// The server's "login" success means the account already exists and gets
					// merged, while "registration" success means a new account that receives the
					// local data. Any other reply just syncs.
					if(N != null && N["login"] != null && N["login"].ToString().Trim(new char[]{'\"'}).Equals("success") ) {
							MergeData();
					} else if(N != null && N["registration"] != null && N["registration"].ToString().Trim(new char[]{'\"'}).Equals("success")) {
							PostData();
					} else {
							SyncData();
					}		
				break;

			case NetCall.Highscore:
				break;
			case NetCall.PostCoins:
				// In a push chain, coins are followed by equipment.
				if(syncingData) {
					PostEquipment ();
				}
				break;
			case NetCall.PostTransaction:
				break;

			case NetCall.PostEquipment:
				// A merge skips SyncData and pulls equipment directly, while a push chain now
				// pulls everything back through SyncData.
				if(mergeData) {
					GetEquipment();
				} else if(syncingData) {
					SyncData();
				}
				break;

			case NetCall.GetCoins:
				    // A missing usercoins entry marks GetCoins as failed but leaves the local coin
				    // count unchanged.
				    if(N != null && N["data"] != null && N["data"]["usercoins"] != null && N["data"]["usercoins"].Count > 0 && N["data"]["usercoins"][0]["total_coins"] != null){
						JSONNode totalCoinNode = N["data"]["usercoins"][0]["total_coins"];
						int totalCoinCount = totalCoinNode.AsInt;
						if(mergeData) {
							GameSettingsManager.instance.DepositCoins(totalCoinCount);
						} else {
							GameSettingsManager.instance.SetCoinCount(totalCoinCount);
						}
					} else {
						 SetNetCallSuccess(currentRequest.currentNetCall, false);
					}

						// The chain continues even when the coin data was missing: a merge goes on
						// to push the combined data, and a sync goes on to pull equipment.
						if(mergeData) {
							PostData();
						} else if(syncingData) {
							GetEquipment ();
						}
				break;
				case NetCall.GetTransaction:
					print("result: " + EN);
					
					if(N != null){
						print("transactions.Count:" +  N["data"]["usertransaction"].Count);
						
						// Each server transaction unlocks the part and marks it registered, so
						// PostTransactionsOnBoughtParts below skips it.
						for(int i = 0; i < N["data"]["usertransaction"].Count; i++){
							EnumSelectedCarPart part = EnumSelectedCarPart.NONE;
							string partName = N["data"]["usertransaction"][i]["part_type"].ToString().Trim(new char[]{'\"'});
							
							if(PartNameToCarPart.ContainsKey(partName)){
								part = PartNameToCarPart[partName];
							}
							int partID = N["data"]["usertransaction"][i]["part_id"].AsInt;
							
							CarPartManager.instance.UnlockPart(part, partID);
							CarPartManager.instance.SetPartAsRegistered(part, partID);
							print("GET - part:" + part + " id:" + partID);
						}
						
						// Registering server parts first means only local purchases unknown to the
						// server are posted.
						ConnectToLeaderBoard();
						PostTransactionsOnBoughtParts();
						
						if(syncingData) {
							if(MenuManager.instance.GetScene() == EnumCurrentScene.MENU) {
								// don't show message panel in menu screens
								MenuManager.instance.messagePanel.HidePanel();
							} else {
								result = "Sync Complete.";
							}
							
							mergeData = false;
							syncingData = false;
						}
						
						// Resends the stored score whenever either score flag is not a stored
						// success; SendScore does nothing if no payload is stored.
						if((!NetCallSuccess(NetCall.Highscore) || !NetCallSuccess(NetCall.ValidateScore)))
						{
							SendScore();
						}
					} else {
						 SetNetCallSuccess(currentRequest.currentNetCall, false);
					}
					break;

				case NetCall.GetEquipment:
					print("result: " + EN);
					// Enqueued first, so the transaction pull runs after this reply is dequeued,
					// whether or not equipment data was present.
					GetTransactions();
					
					if(N != null && N["data"]["userequipped"][0] != null){
						JSONNode equipmentList = N["data"]["userequipped"][0];
						
						// Only enum values numbered 1 to 10 that have a part name are applied,
						// each from the server field of that name.
						for(int i = 1; i <= 10; i++){
							if(CarPartToPartName.ContainsKey((EnumSelectedCarPart)i)){
								EnumSelectedCarPart partType = (EnumSelectedCarPart) i;
								string partName = CarPartToPartName[partType];
								if(equipmentList[partName] != null){
									CarPartManager.instance.EquipPart(partType, equipmentList[partName].AsInt);
								}
							}
						}
					} else {
						 SetNetCallSuccess(currentRequest.currentNetCall, false);
					}
					break;
					
				case NetCall.ValidateScore:
					Debug.Log("ValidateScore: " + result);
						break;
					default:
						result = www.data;
						print("result: " + result);
						break;
			}
			
			// A server "message" replaces any result set by the handlers above.
			if(N != null && N["message"] != null) {
				result = N["message"];
		}
		}
	    else {
		    result = www.error;
		    SetNetCallSuccess(currentRequest.currentNetCall, false);
		    
			// Score and leaderboard failures stay silent, and score failures also close the
			// "Updating Score..." panel.
			switch (currentRequest.currentNetCall) {
				case NetCall.Highscore:
				case NetCall.ValidateScore:
					result = string.Empty;
					MenuManager.instance.messagePanel.HidePanel();
					break;
					case NetCall.Leaderboard:
						result = string.Empty;
						break;
					case NetCall.Register:
					result = "Registration Failed." + 
						     "\nTry again later.";
						break;
					default:
						result = "Error: " + www.error;
						break;
					
			}
		    
		    // A failed step ends the sync chain, because follow-ups are only enqueued on success.
		    if(syncingData) {
			    result = "Syncing Failed.";
			    syncingData = false;
		    }
	    }
		
		// Showing this panel resets its onClickFunction, according to the comment below.
		if(result != null && result.Length > 0) {
			Debug.Log("message: " + result);
			MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, result, false); // resets onClickFunction
		} else {
			Debug.Log("result is empty");
		}
		
		// Removing the finished head here, after the handlers ran, is what starts any follow-up
		// they queued.
		Dequeue();
		waiting = false;
	}

	/// <summary>
	/// True from PostData or SyncData until GetTransaction completes the chain or a request fails.
	/// </summary>
	public bool IsSyncing(){
		return syncingData;
	}

	void OnHideUnity(bool isGameShown)
     {
         Debug.Log("Is game showing? " + isGameShown);
     }
}
