using UnityEngine;

public class TemporaryScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire2")) {

			// Fire2 sets the "spoiler" preference to 10.
			PlayerPrefs.SetInt("spoiler", 10);

		}
	}
}
