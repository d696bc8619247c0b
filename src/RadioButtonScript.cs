/*
 * Holds a serialized array of GameObjects; Start and Update are empty, so it does nothing at
 * runtime.
 */
using UnityEngine;

public class RadioButtonScript : MonoBehaviour {

	public GameObject[] radiobutton;
	private bool check = true;

	void Start () {
	
	}
	
	void Update () {
	 
	
	}
}
