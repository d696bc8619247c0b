using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpeedOMeter : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Sets the needle at once so it does not show a stale angle for the first frame.
		transform.localRotation = Quaternion.Euler(0f, GameManager.speedOMeterRotation, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		transform.localRotation = Quaternion.Euler(0f, GameManager.speedOMeterRotation, 0f);
	}
}
