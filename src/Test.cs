using UnityEngine;

public class Test : MonoBehaviour {
	string toDebug;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1")) {
			// Shows the text once Fire1 is pressed; it stays after that.
			toDebug = "Hello World";
		}	
	}
	
	void OnGUI() {
		GUI.Label(new Rect(0,0,100f,100f), toDebug);
	}
}
