/*
 * Drives a spinning coin-multiplier pickup that can pause the game for a one-time explanation,
 * gets pulled toward the car during a boost, and grants the double-coin bonus on contact. Update
 * handles the tutorial, the magnet latch and the pull; OnTriggerEnter applies the reward, and
 * Begone deactivates the object and clears the latch.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; 

public class DoubleCoin : MonoBehaviour {
	
	private Transform player;
	[SerializeField] private AudioClip clip;

	public ObscuredBool hit = false;
	[SerializeField] private ObscuredBool magnetize;
	private ObscuredFloat speed = 0;
	[SerializeField] private Transform pointer;
	[SerializeField] private Transform tutorial;
	[SerializeField] private Transform indicator;
	
	private ObscuredInt tutorialint = 0;
	private ObscuredFloat tutorialDistance = 10;
	private ObscuredFloat magnetDistance = 10;
	private ObscuredFloat attractionDistance = 10;
	private Transform gm;

	// Use this for initialization
	void Start () {
		player = GameObject.Find("car/car").transform;
		pointer = GameObject.Find("pointer").transform;
		tutorial = GameObject.Find("tutorial").transform;
		indicator = GameObject.Find("doubleCoinIndicator").transform;
		gm = GameObject.Find("_GameManager").transform;
		tutorialint = PlayerPrefs.GetInt("doubleTutorial");

	}
	void OnEnable(){
		// The flag is read again on each enable, so a reused coin skips the tutorial once any coin
		// has stored the flag.
		tutorialint = PlayerPrefs.GetInt("doubleTutorial");

	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0,250*Time.deltaTime,0);

		//tutorial
		if(tutorialint == 0){
			// Comparing squared distances avoids a square root; a distance of 10 units is checked
			// against 100.
			if((player.transform.position - this.transform.position).sqrMagnitude < tutorialDistance*tutorialDistance){
				pointer.transform.position = this.transform.TransformPoint(0,0.5f,0);
				tutorial.transform.GetComponent<tk2dTextMesh>().text = "This is the coin multiplier all coins you get are doubled for a short period of time.";
				// At timeScale 0, Update still runs but deltaTime is 0, so the rotation and the
				// pull stop while the game waits for a click; the click then sets timeScale to 2.
				Time.timeScale = 0;
				if(Time.timeScale == 0f && Input.GetMouseButtonDown(0)){
					pointer.transform.position = Vector3.zero;
					tutorialint = 1;
					PlayerPrefs.SetInt("doubleTutorial",tutorialint);
					tutorial.transform.GetComponent<tk2dTextMesh>().text = string.Empty;
					Time.timeScale = 2;
				}
			}
		}
		//magnetize when we get properly boosted
		if(GameManager.boost.GameValue){
			if( (player.transform.position - this.transform.position).sqrMagnitude < magnetDistance*magnetDistance){
				// magnetize latches: it stays true after the boost ends, until Begone clears it.
				magnetize = true;			
			}
		}

		if(magnetize){
			if((player.transform.position - this.transform.position).sqrMagnitude < attractionDistance*attractionDistance){
				speed = Mathf.Lerp(speed, (float)GameManager.speed.GameValue + GameManager.booster + 10 , Time.deltaTime * 0.2f);
				transform.position = Vector3.Slerp(transform.position, player.transform.TransformPoint(0,0,1) , speed * Time.deltaTime);
				transform.LookAt(player.transform.TransformPoint(0,3,1));
				transform.Translate(0,0,Time.deltaTime * 5);
				// This is queued every frame while the coin is in range, so half a second later
				// the coin is snapped to the car's position.
				this.Invoke("GetCloser",0.5f);
			}
		}
	}

	void Begone(){
		this.gameObject.SetActive(false);
		magnetize = false;

	}
	
	void OnTriggerEnter(Collider other){
		if(other.transform.tag == "Player" || other.transform.tag == "MainCamera" || other.transform.name == "gas"){
			// The car always collects the coin; the camera or gas collider only counts once the
			// coin is magnetized.
			if( other.transform.tag == "Player" || magnetize ){
				indicator.transform.position = this.transform.position;
				iTween.MoveBy(indicator.gameObject, new Vector3(0,3,10), 2.0f);

				if (!audio){
					this.gameObject.AddComponent<AudioSource>();
				}

				GameManager gameManager = GameObject.FindObjectOfType<GameManager>();
				gameManager.DoubleCoinPowerUp(20);

				BGMPlayer.instance.PlayOneShotSFX(clip);

				
				hit = true;
				this.Invoke("Begone", 0.1f);
			}
		}
	}
	void GetCloser(){
		transform.position = player.transform.position;
	}
}
