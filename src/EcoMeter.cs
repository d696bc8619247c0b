using UnityEngine;

public class EcoMeter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	  
	}
	
	// Update is called once per frame
	void Update () {
		//0.11953 = just a bit of alpha there to prime 0 so it's barely there
		GetComponent<Renderer>().material.color = new Vector4(1,1,1,0.11953f + (float)GameManager.ecometer.UIValue * 0.5f );
	}
}
