using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Mirage;
using System.Collections.Generic;

public class CarPartManager : MonoBehaviour {
	
	static private CarPartManager _instance;
	public Dictionary<EnumSelectedCarPart,string> CarPartPrefs;

	public CarPartManager(){
		// Keys are pref names. FRONTBUMPER and BUMPER share "bumper". PAINT and DECALS name color
		// slots, not part slots.
		CarPartPrefs = new Dictionary<EnumSelectedCarPart, string> { 
			{ EnumSelectedCarPart.FRONTBUMPER, "bumper" },
			{ EnumSelectedCarPart.BUMPER, "bumper" },
			{ EnumSelectedCarPart.BACKBUMPER, "rear" },
			{ EnumSelectedCarPart.FRONTDECAL, "FrontDecal" },
			{ EnumSelectedCarPart.SIDEDECAL, "sidedecal" },
			{ EnumSelectedCarPart.SPOILERS, "spoiler" },
			{ EnumSelectedCarPart.RIMS, "rims" },
			{ EnumSelectedCarPart.SIDESKIRTS, "sideskirt" },
			{ EnumSelectedCarPart.PAINT, "BodyColor" },
			{ EnumSelectedCarPart.DECALS, "DecalColor" }};
	}

	[SerializeField] private CarPart[]
		frontBumpers,
		backBumpers,
		frontDecals,
		sideDecals,
		sideSkirts,
		rims,
		spoilers;
	
	public static CarPartManager instance
	{
		get
		{
			// The lookup order is the scene first, then the Resources prefab, then a new
			// GameObject. The result is kept across scene loads.
			if(_instance == null)
			{
				// This is where it gets a bit tricky - find any existing instance in the active scene ...
				_instance = FindObjectOfType< CarPartManager >();
				
				if(_instance == null)
				{
					// ... and if we don't find one anywhere, then load the prefab from the resources folder ..
					var _prefab = Resources.Load( "_CarPartDictionary" ) as GameObject;
					// The prefab is an asset: a live copy of it is made, when it exists.
					if(_prefab != null)
					{
						_instance = (Instantiate( _prefab ) as GameObject).GetComponent< CarPartManager >();
					}
				}
				
				if(_instance == null)
				{
					// .. and then, if that still didn't work, create a new one. Woo!
					_instance = new GameObject( "_CarPartDictionary" ).AddComponent< CarPartManager >();
				}
				DontDestroyOnLoad( _instance.gameObject );
			}
			return _instance;
		}
	}

	/// <summary>
	/// The first instance to wake becomes the singleton. Any later copy destroys its own
	/// GameObject.
	/// </summary>
	void Awake()
	{
		// If we don't have a [_Manager] instance set yet
		if( _instance == null )
		{
			// Set ourself as the instance
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if( this != _instance )
		{
			// If not, destroy this object
			Destroy( gameObject );
		}
	}
	// Use this for initialization
	void Start () 
	{
		InitializeCarParts ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Gets the equiped car part based on type and index
	/// Defaults to no-file part id: 0
	/// </summary>
	/// <returns>The car part.</returns>
	/// <param name="type">Type.</param>
	/// <param name="partID">Part ID.</param>
	public CarPart GetCarPart (EnumSelectedCarPart type, ObscuredInt partID){
		
		//Change to type of array needed
		CarPart [] parts = new CarPart [0];
		
		//check for array needed
		ObscuredInt index = (int)partID - 1;

		//get array
		switch (type) {
		// FRONTBUMPER and BUMPER share the one front bumper array and the "bumper" pref key.
		case EnumSelectedCarPart.FRONTBUMPER:
		case EnumSelectedCarPart.BUMPER:
			parts = frontBumpers;
			break;
		case EnumSelectedCarPart.BACKBUMPER:
			parts = backBumpers;
			break;
		case EnumSelectedCarPart.FRONTDECAL:
		// DECALS looks up front decals, although SetPartColor treats it as the decal color group.
		case EnumSelectedCarPart.DECALS:
			parts = frontDecals;
			break;
		case EnumSelectedCarPart.SIDEDECAL:
			parts = sideDecals;
			break;
		case EnumSelectedCarPart.SIDESKIRTS:
			parts = sideSkirts;
			break;
		case EnumSelectedCarPart.RIMS:
			parts = rims;
			break;
		case EnumSelectedCarPart.SPOILERS:
			parts = spoilers;
			break;
		}

		//change index max to 0 only if bumper
		switch (type) {
		case EnumSelectedCarPart.FRONTBUMPER:
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.BACKBUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SPOILERS:
			// Clamping here makes ID 0 and ID 1 both return the first part, so these five types
			// always resolve to a real part.
			index = Mathf.Max(0,(int)index);
			break;
		}

		// Stored part IDs are 1-based: ID n maps to array slot n-1. For bumpers, rims and
		// spoilers, IDs 0 and 1 both resolve to slot 0. For skirts and decals, ID 0 gives index -1
		// and falls through to the id-0 part below. Example: rims ID 3 returns rims[2].
		if (0 <= (int)index && (int)index < parts.Length) {
			// This writes the requested ID onto the shared array element, overwriting the id that
			// InitializeCarParts set. Later readers of the same element see whichever ID was asked
			// for last.
			parts [(int)index].id = partID;
			return parts [(int)index];
		} 

		//returns if part is default recources '_Null'
		return new CarPart (){id = 0};
	}

	/// <summary>
	/// This gives each part its type and its 1-based id, its array slot plus one. Here front
	/// bumpers are tagged BUMPER, not FRONTBUMPER.
	/// </summary>
	public void InitializeCarParts(){
		for (ObscuredInt i = 0; (int)i < frontBumpers.Length; i++) {
			frontBumpers[(int)i].type = EnumSelectedCarPart.BUMPER;
			frontBumpers[(int)i].id = (int)i + 1;
		}
		for (ObscuredInt i = 0; (int)i < backBumpers.Length; i++) {
			backBumpers[(int)i].type = EnumSelectedCarPart.BACKBUMPER;
			backBumpers[(int)i].id = (int)i + 1;
		}
		for (ObscuredInt i = 0; (int)i < sideSkirts.Length; i++) {
			sideSkirts[(int)i].type = EnumSelectedCarPart.SIDESKIRTS;
			sideSkirts[(int)i].id = (int)i + 1;
		}
		for (ObscuredInt i = 0; (int)i < rims.Length; i++) {
			rims[(int)i].type = EnumSelectedCarPart.RIMS;
			rims[(int)i].id = (int)i + 1;
		}
		for (ObscuredInt i = 0; (int)i < frontDecals.Length; i++) {
			frontDecals[(int)i].type = EnumSelectedCarPart.FRONTDECAL;
			frontDecals[(int)i].id = (int)i + 1;
		}
		for (ObscuredInt i = 0; (int)i < sideDecals.Length; i++) {
			sideDecals[(int)i].type = EnumSelectedCarPart.SIDEDECAL;
			sideDecals[(int)i].id = (int)i + 1;
		}
		for (ObscuredInt i = 0; (int)i < spoilers.Length; i++) {
			spoilers[(int)i].type = EnumSelectedCarPart.SPOILERS;
			spoilers[(int)i].id = (int)i + 1;
		}
	}

	/// <summary>
	/// Gets the bought parts.
	/// </summary>
	/// <returns>The bought parts.</returns>
	public CarPart[] GetBoughtParts (){
		
		//bools to not break things
		this.InitializeCarParts ();
		
		//arraylist to take obj
		ArrayList currentBoughtParts = new ArrayList();
		
		//run through every part type
		//Car Bumper
		for (ObscuredInt i = 0; (int)i < frontBumpers.Length; i++) {
			// The loop index is the 0-based slot, and BoughtPart takes the 1-based ID, slot plus one.
			// For bumpers, rims and spoilers slot 0 counts as bought through ID 1.
			if (BoughtPart (EnumSelectedCarPart.BUMPER, (int)i + 1)) {
				currentBoughtParts.Add(frontBumpers[(int)i]);
			}
		}
		//Back Bumper
		for (ObscuredInt i = 0; (int)i < backBumpers.Length; i++) {
			if (BoughtPart (EnumSelectedCarPart.BACKBUMPER, (int)i + 1)) {
				currentBoughtParts.Add(backBumpers[(int)i]);
			}
		}
		//Car SideSkirts
		for (ObscuredInt i = 0; (int)i < sideSkirts.Length; i++) {
			if (BoughtPart (EnumSelectedCarPart.SIDESKIRTS, (int)i + 1)) {
				currentBoughtParts.Add(sideSkirts[(int)i]);
			}
		}
		//Car Rims
		for (ObscuredInt i = 0; (int)i < rims.Length; i++) {
			if (BoughtPart (EnumSelectedCarPart.RIMS, (int)i + 1)) {
				currentBoughtParts.Add(rims[(int)i]);
			}
		}
		//Car FrontDecals
		for (ObscuredInt i = 0; (int)i < frontDecals.Length; i++) {
			if (BoughtPart (EnumSelectedCarPart.FRONTDECAL, (int)i + 1)) {
				currentBoughtParts.Add(frontDecals[(int)i]);
			}
		}
		//Car SideDecals
		for (ObscuredInt i = 0; (int)i < sideDecals.Length; i++) {
			if (BoughtPart (EnumSelectedCarPart.SIDEDECAL, (int)i + 1)) {
				currentBoughtParts.Add(sideDecals[(int)i]);
			}
		}
		//Car Spoilers
		for (ObscuredInt i = 0; (int)i < spoilers.Length; i++) {
			if (BoughtPart (EnumSelectedCarPart.SPOILERS, (int)i + 1)) {
				currentBoughtParts.Add(spoilers[(int)i]);
			}
		}
		
		//Boughtparts

		CarPart[] boughtparts = new CarPart[currentBoughtParts.Count];
		for (ObscuredInt i = 0; (int)i < boughtparts.Length; i++) {
				// Any element that is not a CarPart would become null through "as". Only CarPart
				// values are added above.
				boughtparts [(int)i] = currentBoughtParts[(int)i] as CarPart;
		}
		return boughtparts;
	}

	/// <summary>
	/// Gets the current car stats.
	/// includes current owned and selected parts
	/// </summary>
	/// <returns>The current car stats.</returns>
	public CarStats GetCurrentCarStats () 
	{
		// Stored values are read through the CarPartPrefs key names, so those names must match the
		// literal keys written in EquipPart and SetPartColor.
		return new CarStats () {
			frontBumper = GetCarPart(EnumSelectedCarPart.FRONTBUMPER,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.FRONTBUMPER])),
			backBumper = GetCarPart(EnumSelectedCarPart.BACKBUMPER,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.BACKBUMPER])),
			frontDecal = GetCarPart(EnumSelectedCarPart.FRONTDECAL,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.FRONTDECAL])),
			sideDecal = GetCarPart(EnumSelectedCarPart.SIDEDECAL,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.SIDEDECAL])),
			sideSkirt = GetCarPart(EnumSelectedCarPart.SIDESKIRTS,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.SIDESKIRTS])),
			rims = GetCarPart(EnumSelectedCarPart.RIMS,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.RIMS])),
			spoiler = GetCarPart(EnumSelectedCarPart.SPOILERS,ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.SPOILERS])),
			carColor = (EnumCarColor)ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.PAINT]),
			decalColor = (EnumCarColor)ObscuredPrefs.GetInt(CarPartPrefs[EnumSelectedCarPart.DECALS])
		};
	}

	/// <summary>
	/// Equips the chosen part
	/// </summary>
	/// <param name="partType">Part type.</param>
	/// <param name="partID">Part I.</param>
	public void EquipPart (EnumSelectedCarPart partType, ObscuredInt partID){
		ObscuredInt indexAdjustedPartID = partID;
		switch (partType) {
		case EnumSelectedCarPart.FRONTBUMPER:
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.BACKBUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SPOILERS:
			// Bumpers, rims and spoilers are never stored below 1, so an equipped slot for them
			// always holds a real part. Skirts and decals can be stored as 0.
			indexAdjustedPartID = Mathf.Max(1,(int)indexAdjustedPartID);
			break;
		}
		switch (partType) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.FRONTBUMPER:
			ObscuredPrefs.SetInt("bumper",(int)indexAdjustedPartID);
			break;
		case EnumSelectedCarPart.BACKBUMPER:
			ObscuredPrefs.SetInt("rear",(int)indexAdjustedPartID);
			break;
		case EnumSelectedCarPart.FRONTDECAL:
			ObscuredPrefs.SetInt("FrontDecal",(int)indexAdjustedPartID);
			break;
		// DECALS is written to the "sidedecal" key here. In GetCarPart, DECALS reads from the
		// front decal array.
		case EnumSelectedCarPart.DECALS:
		case EnumSelectedCarPart.SIDEDECAL:
			ObscuredPrefs.SetInt("sidedecal",(int)indexAdjustedPartID);
			break;
		case EnumSelectedCarPart.SIDESKIRTS:
			ObscuredPrefs.SetInt("sideskirt",(int)indexAdjustedPartID);
			break;
		case EnumSelectedCarPart.RIMS:
			ObscuredPrefs.SetInt("rims",(int)indexAdjustedPartID);
			break;
		case EnumSelectedCarPart.SPOILERS:
			ObscuredPrefs.SetInt("spoiler",(int)indexAdjustedPartID);
			break;
		}
	}

	/// <summary>
	/// The flag is stored as the int 1 or 0 in ObscuredPrefs, so it survives restarts.
	/// </summary>
	public static bool CarColorInitialized{ get{ return ObscuredPrefs.GetInt ("CarColorInitialized") == 1; }
		private set{ if (value) ObscuredPrefs.SetInt ("CarColorInitialized", 1); else ObscuredPrefs.SetInt ("CarColorInitialized", 0); } }

	/// <summary>
	/// The default body and decal colors are applied only once per save, while the flag is unset.
	/// </summary>
	public static void TryInitializeCarColor(){
		if (!CarColorInitialized) {
			instance.SetPartColor(EnumSelectedCarPart.PAINT, (int)EnumCarColor.GREEN);
			instance.SetPartColor(EnumSelectedCarPart.DECALS, (int)EnumCarColor.BLACK);
			CarColorInitialized = true;
		}
	}

	/// <summary>
	/// Sets the car part color.
	/// </summary>
	/// <param name="partType">Part type.</param>
	/// <param name="color">Color.</param>
	public void SetPartColor (EnumSelectedCarPart partType, int color){
		// Every non-decal type, including PAINT and parts such as RIMS, is treated as body color.
		switch (partType) {
		case EnumSelectedCarPart.DECALS:
		case EnumSelectedCarPart.SIDEDECAL:
		case EnumSelectedCarPart.FRONTDECAL:
			ObscuredPrefs.SetInt("DecalColor",color);
			break;
		default:
			ObscuredPrefs.SetInt("BodyColor",color);
			break;
		}
		// UpdateCarPartColor writes RGB only for PAINT and the decal types. For other types it
		// writes neither the color index nor RGB, yet it still sets the initialized flag.
		UpdateCarPartColor (partType, (EnumCarColor)color);
	}

	public static Color GetColorFromCarColor(EnumCarColor color){
		ObscuredFloat r = 0, g = 0, b = 0;
		switch (color) {
		case EnumCarColor.WHITE:
			// Components above 1 are valid in Unity's Color and brighten the shader result past
			// plain white.
			r = 1.4f; 
			g = 1.4f; 
			b = 1.4f;
			break;
		case EnumCarColor.YELLOW:
			r = 1f; 
			g = 1f; 
			b = 0f;
			break;
		case EnumCarColor.BLUE:
			r = 0f; 
			g = 0.5f; 
			b = 1f;
			break;
		case EnumCarColor.GREEN:
			r = 0.5f; 
			g = 1f; 
			b = 0f;
			break;
		case EnumCarColor.RED:
			r = 1f; 
			g = 0f; 
			b = 0f;
			break;
		case EnumCarColor.GRAY:
			r = 0.9f; 
			g = 1f; 
			b = 1.2f;
			break;
		case EnumCarColor.ASH:
			r = 0.6f; 
			g = 0f; 
			b = 0.7f;
			break;
		case EnumCarColor.BLACK:
			r = 0f; 
			g = 0f; 
			b = 0f;
			break;
		}
		// An enum value with no case here yields black (0,0,0).
		return new Color ((float)r, (float)g, (float)b);
	}

	//update car part with color
	private void UpdateCarPartColor (EnumSelectedCarPart part, EnumCarColor color){
		ObscuredFloat r = 0, g = 0, b = 0;
		Color partColor = GetColorFromCarColor (color);
		r = partColor.r;
		g = partColor.g;
		b = partColor.b;
		switch (part) {
		case EnumSelectedCarPart.PAINT:
			// The color index is stored again under the same key SetPartColor used, with the
			// resolved RGB floats next to it.
			ObscuredPrefs.SetInt(CarPartPrefs[EnumSelectedCarPart.PAINT],(int)color);
			ObscuredPrefs.SetFloat("BodyR",(float)r); 
			ObscuredPrefs.SetFloat("BodyG",(float)g); 
			ObscuredPrefs.SetFloat("BodyB",(float)b);
			break;
		case EnumSelectedCarPart.DECALS:
		case EnumSelectedCarPart.SIDEDECAL:
		case EnumSelectedCarPart.FRONTDECAL:
			ObscuredPrefs.SetInt(CarPartPrefs[EnumSelectedCarPart.DECALS],(int)color);
			ObscuredPrefs.SetFloat("DecalR",(float)r); 
			ObscuredPrefs.SetFloat("DecalG",(float)g); 
			ObscuredPrefs.SetFloat("DecalB",(float)b);
			break;
		}
		CarColorInitialized = true;
	}

	/// <summary>
	/// Buys the car part 
	/// </summary>
	/// <param name="unlockedPart">Unlocked part.</param>
	public void BuyPart (EnumSelectedCarPart unlockedPart, ObscuredInt partID){
		print ("CARPART - BUY - part: "+unlockedPart.ToString()+" id: "+partID);
		switch (unlockedPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SIDESKIRTS:		
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER: 
		case EnumSelectedCarPart.SIDEDECAL: 
		case EnumSelectedCarPart.FRONTDECAL: 
			CarPart boughtPart = instance.GetCarPart (unlockedPart, partID);
			// Coins are checked, then withdrawn, and only after that is the part unlocked and the
			// transaction posted. If the price exceeds the coin count, nothing changes. GetCarPart
			// never returns null, so an unknown ID yields the id-0 part with its default price.
			if (boughtPart!=null && (int)boughtPart.price <= GameSettingsManager.instance.GetCoinCount()) {
				GameSettingsManager.instance.WithdrawCoins((int)boughtPart.price);
				UnlockPart(unlockedPart, partID);
				// The part is unlocked locally before the server call, so the local flag does not
				// wait on a server result.
				NetManager.instance.PostTransactionOnItem(unlockedPart, (int)partID);
			}
			break;
		}
	}

	/// <summary>
	/// Unlocks the part in memory.
	/// must be serialized to unlock permanently
	/// </summary>
	/// <param name="unlockedPart">Unlocked part.</param>
	/// <param name="partID">Part ID.</param>
	public void UnlockPart (EnumSelectedCarPart unlockedPart, ObscuredInt partID){
		// The key format is "<Type>.<ID>.bought", for example "RIMS.3.bought". BoughtPart reads
		// the same format, so both must use the same enum name and ID.
		ObscuredPrefs.SetInt (unlockedPart.ToString () + "." + partID + ".bought", 1);
	}

	/// <summary>
	/// Checks if part was bought before based on the type of part and partID
	/// </summary>
	/// <returns><c>true</c>, if part was boughted, <c>false</c> otherwise.</returns>
	/// <param name="boughtPart">Part type.</param>
	/// <param name="partID">Part ID.</param>
	public static bool BoughtPart (EnumSelectedCarPart boughtPart, ObscuredInt partID){
		//return true if no file, default value
		if ((int)partID == 0) {
			// ID 0 is the empty default part and always counts as owned.
			return true;
		}
		
		//default file is 0, null part - already bought. 1 always bought;
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER:
			// ID 1 is the free starter part for these four types. Skirts and decals have no free
			// part.
			if ((int)partID == 1){
				return true;
			}
			break;
		}
		
		//Unlocked item members
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SIDESKIRTS:		
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER: 
		case EnumSelectedCarPart.SIDEDECAL: 
		case EnumSelectedCarPart.FRONTDECAL: 
			return (ObscuredPrefs.GetInt(boughtPart.ToString()+"."+partID+".bought") == 1);
		}
		// FRONTBUMPER, PAINT, DECALS and any other type not listed count as bought.
		return true; 
	}

	/// <summary>
	/// Sets the part as registered.
	/// Once part has been unlocked and then server sync, 
	/// use this to indicate that this part is also up-to-date with server
	/// </summary>
	/// <param name="unlockedPart">Unlocked part.</param>
	/// <param name="partID">Part ID.</param>
	public void SetPartAsRegistered (EnumSelectedCarPart unlockedPart, ObscuredInt partID){
		
		print ("CARPART - REG - part: "+unlockedPart.ToString()+" id: "+partID);
		switch (unlockedPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SIDESKIRTS:		
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER: 
		case EnumSelectedCarPart.SIDEDECAL: 
		case EnumSelectedCarPart.FRONTDECAL: 
			CarPart boughtPart = instance.GetCarPart (unlockedPart, partID);
			// GetCarPart never returns null, so the flag is always written for the listed types.
			if (boughtPart!=null) {
				// The key format is "<Type>.<ID>.registeredInServer", read back by
				// IsRegisteredPart.
				ObscuredPrefs.SetInt(unlockedPart.ToString()+"."+partID+".registeredInServer",1);
			}
			break;
		}
	}
	
	/// <summary>
	/// Checks if part is registered on server.
	/// </summary>
	/// <returns><c>true</c>, if part has been senr to server, <c>false</c> otherwise.</returns>
	/// <param name="boughtPart">Bought part.</param>
	/// <param name="partID">Part ID.</param>
	public static bool IsRegisteredPart (EnumSelectedCarPart boughtPart, ObscuredInt partID){
		//return true if no file, default value
		if ((int)partID == 0) {
			// The free defaults count as registered, matching BoughtPart.
			return true;
		}
		
		//default file is 0, null part - already bought. 1 always bought;
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER:
			if ((int)partID == 1){
				return true;
			}
			break;
		}
		
		//Unlocked item members
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SIDESKIRTS:		
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER: 
		case EnumSelectedCarPart.SIDEDECAL: 
		case EnumSelectedCarPart.FRONTDECAL: 
			return (ObscuredPrefs.GetInt(boughtPart.ToString()+"."+partID+".registeredInServer") == 1);
		}
		return true; 
	}

	/// <summary>
	/// For IDs 0 and 1 the value 1 is written first. For listed types, the switch below then
	/// overwrites it with the given success value. Only types outside the list keep the forced 1.
	/// </summary>
	public static void SetTransactionSuccess(EnumSelectedCarPart boughtPart, ObscuredInt partID, ObscuredInt success){
		//default value if no file
		if ((int)partID == 0) {
			ObscuredPrefs.SetInt(boughtPart.ToString()+"."+partID+".transactionSucceeded",1);
		}
		
		//default file is 1 - always bought;
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER:
			if ((int)partID == 1){
				ObscuredPrefs.SetInt(boughtPart.ToString()+"."+partID+".transactionSucceeded",1);
			}
			break;
		}
		
		//Unlocked item members
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SIDESKIRTS:		
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER: 
		case EnumSelectedCarPart.SIDEDECAL: 
		case EnumSelectedCarPart.FRONTDECAL: 
			ObscuredPrefs.SetInt(boughtPart.ToString()+"."+partID+".transactionSucceeded", (int)success);
			break;
		}
	}

	public static bool TransactionSucceeded(EnumSelectedCarPart boughtPart, ObscuredInt partID){
		//return if no file, default value
		if ((int)partID == 0) {
			return true;
		}
		
		//default file is 1 - always bought;
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER:
			if ((int)partID == 1){
				return true;
			}
			break;
		}
		
		//Unlocked item members
		switch (boughtPart) {
		case EnumSelectedCarPart.BUMPER:
		case EnumSelectedCarPart.RIMS:
		case EnumSelectedCarPart.SIDESKIRTS:		
		case EnumSelectedCarPart.SPOILERS: 
		case EnumSelectedCarPart.BACKBUMPER: 
		case EnumSelectedCarPart.SIDEDECAL: 
		case EnumSelectedCarPart.FRONTDECAL: 
			// A missing key reads as 0, so a part with no recorded result counts as not succeeded.
			return (ObscuredPrefs.GetInt(boughtPart.ToString()+"."+partID+".transactionSucceeded") == 1);
		}
		return true;
	}
}
