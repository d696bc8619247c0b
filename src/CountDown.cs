/*
 * Runs a timed countdown that swaps four sprites in the order sprite3, sprite2, sprite1, sprite4,
 * while Update eases each visible sprite's scale toward 1. After the last step, the static
 * finishedCountdown flag turns true at once and ready turns true ten seconds later, and a one-time
 * tutorial may appear.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; 

public class CountDown : MonoBehaviour
{
	//countdown 4 3 2 1
	[SerializeField] private GameObject sprite1;
	[SerializeField] private GameObject sprite2;
	[SerializeField] private GameObject sprite3;
	[SerializeField] private GameObject sprite4;

	[SerializeField] private GameObject tutorial;
	public static bool ready = false;
	public static bool finishedCountdown;
	
	// Use this for initialization
	void Start () {
		 // Invoke delays count from Start, so the calls run as three at 3 s, two at 4 s, one at 5
		 // s, four at 6 s and five at 7 s, not in the order written.
		 Invoke("one",5);
		 Invoke("two",4);
		 Invoke("three",3);
		 Invoke("four",6);
		 Invoke("five",7);

	}
	
	// Update is called once per frame
	void Update () {
		if(sprite1.activeInHierarchy){
			// Lerp with t = deltaTime*5 closes a fixed share of the gap each frame; at 60 fps t is
			// about 0.083, so a scale of 3 drops to about 2.83 on the first frame.
			sprite1.transform.localScale = new Vector3( Mathf.Lerp(sprite1.transform.localScale.x, 1, Time.deltaTime * 5) , Mathf.Lerp(sprite1.transform.localScale.y, 1, Time.deltaTime * 5) , 1);
		}
		if(sprite2.activeInHierarchy){
			sprite2.transform.localScale = new Vector3( Mathf.Lerp(sprite2.transform.localScale.x, 1, Time.deltaTime * 5) , Mathf.Lerp(sprite2.transform.localScale.y, 1, Time.deltaTime * 5) , 1);
		}
		if(sprite3.activeInHierarchy){
			sprite3.transform.localScale = new Vector3( Mathf.Lerp(sprite3.transform.localScale.x, 1, Time.deltaTime * 5) , Mathf.Lerp(sprite3.transform.localScale.y, 1, Time.deltaTime * 5) , 1);
		}
		if(sprite4.activeInHierarchy){
			sprite4.transform.localScale = new Vector3( Mathf.Lerp(sprite4.transform.localScale.x, 1, Time.deltaTime * 5) , Mathf.Lerp(sprite4.transform.localScale.y, 1, Time.deltaTime * 5) , 1);
		}


	}


	void one(){
		sprite2.SetActive(false);
		sprite1.SetActive(true);
		BGMPlayer.instance.UpdateMuting();
	}	
	void two(){
		sprite3.SetActive(false);
		sprite2.SetActive(true);
		BGMPlayer.instance.UpdateMuting();
	}
	void three(){
		sprite3.SetActive(true);
		BGMPlayer.instance.UpdateMuting();
	}
	void four(){
		sprite1.SetActive(false);
		sprite4.SetActive(true);
		BGMPlayer.instance.UpdateMuting();
	}
	void five(){
		sprite4.SetActive(false);
		finishedCountdown = true;
		// Counted from scene start, ready turns true at 17 s and the tutorial check runs at 9 s.
		this.Invoke("Ready", 10);
		this.Invoke("ShowTutorial", 2);
		BGMPlayer.instance.UpdateMuting();
	}
	void Ready(){
		ready = true;
	}
	void ShowTutorial(){
		if(PlayerPrefs.GetInt("initial") == 0){
			tutorial.SetActive(true);
			PlayerPrefs.SetInt("initial",1);
			this.Invoke("HideTutorial", 3);
		}
	}
	void HideTutorial(){
		tutorial.SetActive(false);
	}
}
