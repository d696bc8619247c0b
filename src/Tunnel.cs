/*
 * Each time it is enabled, picks a random stage from 0 to 2 and records it in GameManager. Once
 * the object named car comes within 4 units, it switches the background music to that stage's
 * clip, once per enable.
 */
using UnityEngine;

public class Tunnel : MonoBehaviour {
	
	[SerializeField]
	private Transform target;
	private bool used;
	
	private float stage;
	
	private Transform bgm;
	
	[SerializeField]
	private AudioClip forest;
	[SerializeField]
	private AudioClip city;
	[SerializeField]
	private AudioClip beach;

	void Start () {
		target = GameObject.Find("car").transform;	
	}
	
	void OnEnable () {
		GameManager.stageCurrentlySpawned = UnityEngine.Random.Range(0,3);
		stage = (int)GameManager.stageCurrentlySpawned;
		bgm = BGMPlayer.instance.transform;
		used = false;
		GameManager.stage = (int)stage;
	}
	
	void Update () {
		if((target.transform.position-transform.position).sqrMagnitude < 16) {
			if(!used) {
				if(stage == 0) {
					BGMPlayer.instance.ChangeClip(forest);
				} if(stage == 1) {
					BGMPlayer.instance.ChangeClip(city);
				} if(stage == 2) {
					BGMPlayer.instance.ChangeClip(beach);
				}
				used = true;
			}
		}
	}
}
